/*
 * Foldout list of "my stuff" entries: shop item panels, which are added closed, and information
 * panels with text and a header. After Start, opening a shop item panel can scroll the list so
 * that its action button rises to ScollTargetY.
 */
using UnityEngine;
using EVDAFEN;

public class MyStuffFoldoutList : FoldoutList {
	public ShopItemPanel PanelPrefab;
	public InformationPanel InfoPanelPrefab;

	public bool AutoScrollOpenedItem;
	public float ScollTargetY = -3.3f;

	public override void Start(){
		base.Start();
		
		// The handler is attached after base.Start.
		PanelOpened += OnBasePanelOpened;
	}

	public void OnBasePanelOpened(FoldoutListPanel pPanel){
		ShopItemPanel lShopItemPanel = pPanel as ShopItemPanel;

		// Only shop item panels scroll, and only when AutoScrollOpenedItem is set and a draggable
		// exists.
		if (lShopItemPanel == null || !AutoScrollOpenedItem || _draggable == null)
			return;

		Vector3 lActionButtonPosition = lShopItemPanel.GetActionButtonPosition();

		if(lActionButtonPosition.y < ScollTargetY){
			// A button at y -4.3 with target -3.3 slides the list by (−3.3 − −4.3) × 2.5 = 2.5; a
			// button already at or above the target causes no scroll.
			_draggable.SlideBy((ScollTargetY - lActionButtonPosition.y) * 2.5f);
		}
	}

	public InformationPanel AddInformationPanel(string pText, string pHeader) {
		InformationPanel lPanel = Instantiate(InfoPanelPrefab) as InformationPanel;
		lPanel.transform.parent = transform;
		// The information panel and all of its children are moved onto the list's internal layer.
		lPanel.gameObject.SetLayerRecursively(_actualInternalLayer);
		
		lPanel.Text = pText;
		lPanel.Header = pHeader;
		AddPanel(lPanel);
		return lPanel;
	}

	public InformationPanel AddLocalizedInformationPanel(string pTextStringId, string pHeaderStringId){
		return AddInformationPanel(LanguageManager.Instance.GetText(pTextStringId), LanguageManager.Instance.GetText(pHeaderStringId));
	}

	public ShopItemPanel AddSubCaptionedItem(string pIconId, string pCaption, string pSubCaption, string pDescription) {
		ShopItemPanel lPanel = InternalAddItemPanel(pIconId, pCaption, pDescription);
		// Setting SubCaption also hides the panel's level gauge.
		lPanel.SubCaption = pSubCaption;
		return lPanel;
	}

	public ShopItemPanel AddLevelItem(string pIconId, string pCaption, string pDescription) {
		// Callers then set Level or MaxLevel, which shows the gauge and hides the sub-caption.
		return InternalAddItemPanel(pIconId, pCaption, pDescription);
	}

	protected ShopItemPanel InternalAddItemPanel(string pIconId, string pCaption, string pDescription) {
		ShopItemPanel lPanel = Instantiate(PanelPrefab) as ShopItemPanel;
		lPanel.IconId = pIconId;
		lPanel.Caption = pCaption;
		lPanel.Description = pDescription;
		AddPanel(lPanel);
		// Item panels start closed, so their lock and description boxes stay hidden until opened.
		lPanel.Close();
		return lPanel;
	}
}
