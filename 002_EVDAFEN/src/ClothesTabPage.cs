/*
 * Builds a shop list of hats, shirts, pants and skins from the hat database and clothes cost data,
 * and lets the active profile buy or equip each item. Every item panel stores its item in Extra,
 * and the click handler and RefreshPanel cast Extra back to tell hats from clothing colors. A
 * click changes coins, inventory or equipped items on the active profile, saves all profiles, then
 * refreshes every panel, because RefreshPanel derives lock state, button text, cost and the
 * equipped caption entirely from profile state. Equipping schedules RebuildMannequin, which dims
 * the mannequin and shows a loading indicator until the rebuild runs on the next frame.
 */
using System;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

/// <summary>
/// Tab page for modifying the player's clothes. Lets the user see equipped clothing and buy/equip more.
/// </summary>
public class ClothesTabPage : TabPage {
	/// <summary>
	/// Read in RebuildMannequin, which rebuilds the in-game player's sprite along with the
	/// mannequin.
	/// </summary>
	public GameContext GameContext;
	
	/// <summary>
	/// Played whenever an owned hat or clothing color is equipped, but not after a purchase.
	/// </summary>
	public AudioClip EquipSoundEffect;

	/// <summary>
	/// List of panels to show in the page.
	/// </summary>
	public MyStuffFoldoutList InventoryList;

	/// <summary>
	/// Actual sprite giving the player's clothes.
	/// </summary>
	public PlayerBodySprite PlayerMannequin;

	/// <summary>
	/// Sprite collection containing icons with swatch colors in them.
	/// </summary>
	public tk2dSpriteCollectionData ColorizedSpriteCollection;

	/// <summary>
	/// Stores info about what clothes there are and how much they cost.
	/// </summary>
	public ClothesCostData ClothesCostData;

	/// <summary>
	/// Hat datbase for buying and unlocking hats.
	/// </summary>
	public HatDatabase HatDatabase;

	/// <summary>
	/// Shown while a mannequin rebuild is pending and hidden once it has run.
	/// </summary>
	public tk2dBaseSprite LoadingIndicator;

	/// <summary>
	/// Only null-checked in Start; a missing value logs an error, and startup continues.
	/// </summary>
	public CollectibleDatabase CollectibleDatabase;

	// Use this for initialization
	protected void Start() {
		// hats first
		InventoryList.AddLocalizedInformationPanel("ms_info_hats", "ms_info_hats_hdr");
		// Each category's localized information panel is added just before that category's items.
		AddHats();
		
		// add each category in order
		InventoryList.AddLocalizedInformationPanel("ms_info_shirts", "ms_info_shirts_hdr");
		AddCategory(ClothesCostData.Shirts);
		
		InventoryList.AddLocalizedInformationPanel("ms_info_pants", "ms_info_pants_hdr");
		AddCategory(ClothesCostData.Pants);
		
		InventoryList.AddLocalizedInformationPanel("ms_info_skins", "ms_info_skins_hdr");
		AddCategory(ClothesCostData.Skins);

		// RebuildMannequin below turns the indicator back on, and the deferred rebuild hides it
		// again on the next frame.
		LoadingIndicator.gameObject.SetActive(false);

		if (CollectibleDatabase == null) {
			Debug.LogError("CollectibleDatabase cannot be null!");
		}

		RebuildMannequin(false);
	}

	/// <summary>
	/// Hats are sorted by ascending coin cost, so hats costing 50, 10 and 30 are added as 10, 30,
	/// 50, and hats not available in the shop are skipped.
	/// </summary>
	protected void AddHats() {
		// get current language
		var languageManager = LanguageManager.Instance;

		// Sort hats based on price
		var hats = HatDatabase.Hats.Sorted((a, b) => a.GetCoinCost().CompareTo(b.GetCoinCost()));
		
		// add each hat
		foreach (var hat in hats) {
			// only show hats available in the shop
			if (hat.AvailableInShop) {
					// The sub-caption starts empty; RefreshPanel fills in the equipped caption,
					// button text and cost.
					var panel = InventoryList.AddSubCaptionedItem(hat.IconId, languageManager.GetText(hat.NameStringId), string.Empty, languageManager.GetText(hat.DescriptionStringId));

					// Extra is the only link from a panel back to its item; OnActionButtonClicked
					// and RefreshPanel both depend on it.
					panel.Extra = hat;
					panel.ActionButtonClicked += OnActionButtonClicked;

					RefreshPanel(panel);
			}
		}
	}

	/// <summary>
	/// Works the same way as AddHats for one clothing category, ascending by coin cost and limited
	/// to shop-available entries.
	/// </summary>
	protected void AddCategory(ClothesCostData.ClothingColorData[] pData) {
		//get current language
		var languageManager = LanguageManager.Instance;

		// sort based on price
		var toAdd = pData.Sorted((a, b) => a.GetCoinCost().CompareTo(b.GetCoinCost()));

		foreach (var data in toAdd) {
			// only show clothes available in the shop
			if (!data.AvailableInShop) {
				continue;
			}
			var panel = InventoryList.AddSubCaptionedItem(data.IconId, languageManager.GetText(data.NameStringId), string.Empty, languageManager.GetText(data.DescriptionStringId));
			// The icon is swapped to the colorized collection so the entry shows its swatch color.
			panel.SetIcon(ColorizedSpriteCollection, data.IconId);
			panel.Extra = data; 
			panel.ActionButtonClicked += OnActionButtonClicked;

			RefreshPanel(panel);
		}
	}
	
	/// <summary>
	/// Handles both buying and equipping; which one happens depends on ownership, level lock and
	/// coin balance.
	/// </summary>
	protected void OnActionButtonClicked(FoldoutListPanel pPanel) {
		ClothesCostData.ClothingColorData data = pPanel.Extra as ClothesCostData.ClothingColorData;
		// The two as-casts yield null for the other type, so at most one branch runs; any other
		// Extra only saves and refreshes.
		HatDatabase.HatData hatData = pPanel.Extra as HatDatabase.HatData;

		if (data != null) {
			if (HasItem(data)) {
				// equip if possessed
				EquipSlot(data.Slot, data.ColorIndex);
				
				Audio.Play(EquipSoundEffect);
				
				IcyTowerMetrics.LogEvent("Character_Customized");
			} else {
				// check rank
	            PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
				// Locked means the player's level is below the item's LevelLock and it isn't
				// owned; for example, level 3 against LevelLock 5 is locked.
				bool locked = profile.PlayerLevel < data.LevelLock && !HasItem(data);


			
				// buy if not possessed
				if (profile.CoinBalance >= data.GetCoinCost() && !locked) {
					// Purchase it
					profile.TakeCoins(data.GetCoinCost());
		
					// add equipment data
					GiveSlot(data.Slot, data.ColorIndex);
					
					// equip in profile
					EquipSlot(data.Slot, data.ColorIndex);
					
				    // show purchase effect
				    ShowBuySuccessEffects(pPanel);
					
					// Metrics
					IcyTowerMetrics.LogEvent("Bought_Item", new Dictionary<string, string> { 
						{ "Item_Name", data.Slot.ToString() + data.ColorIndex.ToString() }
					} );

					IcyTowerMetrics.LogEvent("Character_Customized");
				} else {
					// failure effects
					ShowBuyFailedEffects(pPanel);
					
					// Show buy hint from coins tab
					if(!locked){
						// The buy-coins hint appears only when coins are the sole obstacle, since
						// a locked item can't be bought anyway.
						CoinsTabPage.ShowBuyCoinsHint(data.GetCoinCost(),Menu, TabbedContainer);
					}
				}
			}
		} else if (hatData != null) {
			// Setting EquippedHat does not rebuild the mannequin by itself, so the rebuild at the
			// end of this branch runs for every hat click, even failed ones.
			var profile = PlayerProfileRegistry.Instance.ActiveProfile;
			if(profile.ClothingInventory.HasHat(hatData.Id)){
				profile.EquippedHat = hatData.Id;

				Audio.Play(EquipSoundEffect);

				IcyTowerMetrics.LogEvent("Character_Customized");
			}else{
				// use LevelLock to lock out only temporarily-locked hats
				bool locked = (profile.PlayerLevel < hatData.LevelLock || hatData.Locked) && !profile.ClothingInventory.HasHat(hatData.Id);

				// buy if not possessed
				if (profile.CoinBalance >= hatData.GetCoinCost() && !locked) {
					// Buy the hat
					profile.TakeCoins(hatData.GetCoinCost());
					profile.ClothingInventory.GiveHat(hatData.Id);
					profile.EquippedHat = hatData.Id;
					
					// show purchase effect
					ShowBuySuccessEffects(pPanel);
					
					// Metrics
					IcyTowerMetrics.LogEvent("Bought_Item", new Dictionary<string, string> { 
						{ "Item_Name", hatData.Id }
					} );
					
					IcyTowerMetrics.LogEvent("Character_Customized");
				} else {
					// failure effects
					ShowBuyFailedEffects(pPanel);
				
					// Show buy hint from coins tab
					if(!locked){
						CoinsTabPage.ShowBuyCoinsHint(hatData.GetCoinCost(),Menu, TabbedContainer);
					}
				}
			}
			
			RebuildMannequin();
		}
		
		// Profiles are saved after every click, whether it succeeded or failed.
		PlayerProfileRegistry.Instance.SaveProfiles();
		
		// Every panel is refreshed because equipping one item changes the equipped caption and
		// button of another item in the same slot.
		RefreshAllPanels();
	}
	
	public override void OnSwitchedFrom() {
		base.OnSwitchedFrom();

		// Hide and show notifications go to every panel, information panels included.
		foreach(FoldoutListPanel item in InventoryList.Panels){
			item.OnHide();
		}
	}

	public override void OnSwitchedTo() {
		base.OnSwitchedTo();
			
		foreach(FoldoutListPanel item in InventoryList.Panels){
			item.OnShow();
		}
		
		// Panels are refreshed on entry so they reflect the profile's current coins, level and
		// inventory.
		RefreshAllPanels();
	}
	
	protected void RefreshAllPanels() {
		foreach (FoldoutListPanel panel in InventoryList.Panels) {
			// Only ShopItemPanel entries carry items; information panels are skipped.
			if (panel is ShopItemPanel) {
				RefreshPanel((ShopItemPanel)panel);
			}
		}
	}
	
	protected void RefreshPanel(ShopItemPanel pPanel) {
		var languageManager = LanguageManager.Instance;
			
		PlayerProfile profile = PlayerProfileRegistry.Instance.ActiveProfile;
		ClothesCostData.ClothingColorData data = pPanel.Extra as ClothesCostData.ClothingColorData;
		HatDatabase.HatData hatData = pPanel.Extra as HatDatabase.HatData;
		
		if (data != null) {
			// determine if this is locked
	        bool locked = profile.PlayerLevel < data.LevelLock && !HasItem(data);
			// The lock overlay shows only for unowned items below their level requirement.
			pPanel.SetLockVisibility(locked);
			
			// determine if this is equipped
			if (HasItem(data)) {
				int equippedIndex = GetEquippedIndexForSlot(data.Slot);
				// An owned item is equipped when its color index matches the profile's equipped
				// index for its slot, and then it has no action button.
				if (equippedIndex == data.ColorIndex) {
					pPanel.HideActionButton();
					pPanel.SubCaption = languageManager.GetText("ms_caption_equipped");
					pPanel.IsEquipIconVisible = true;
				} else {
					pPanel.ActionButtonText = languageManager.GetText("ms_button_equip");
					pPanel.SubCaption = string.Empty;
					pPanel.IsEquipIconVisible = false;
				}
				
				// Owned items never show a cost.
				pPanel.HideCost();
			} else {
				pPanel.ActionButtonText = languageManager.GetText("ms_button_buy");
				
				pPanel.SetCoinCost(data.GetCoinCost());
				
				// The lock text shows LevelLock + 1, so a LevelLock of 4 is formatted as 5.
				pPanel.SubCaption = string.Empty;
				
				// "Locked until level {0}"
				pPanel.LockDescription = string.Format(languageManager.GetText("ms_locked_by_rank"), data.LevelLock + 1);
				
	            pPanel.Description = languageManager.GetText(data.DescriptionStringId);
				
				pPanel.IsEquipIconVisible = false;
				
				// Locked clothing keeps its buy button but disables it.
				pPanel.ActionButtonEnabled = !locked;
			}
		} else if (hatData != null) {
			// determine if this is locked
			bool locked = (profile.PlayerLevel < hatData.LevelLock || hatData.Locked) && !profile.ClothingInventory.HasHat(hatData.Id);
			pPanel.SetLockVisibility(locked);
			
			// determine if this is equipped
			if (profile.ClothingInventory.HasHat(hatData.Id)) {
				if(profile.EquippedHat == hatData.Id){
					pPanel.HideActionButton();
					pPanel.SubCaption = languageManager.GetText("ms_caption_equipped");
					pPanel.IsEquipIconVisible = true;
				}else{
					pPanel.ActionButtonText = languageManager.GetText("ms_button_equip");
					pPanel.SubCaption = string.Empty;
					pPanel.IsEquipIconVisible = false;
				}
				
				pPanel.HideCost();
				
				// Owned hats always get an enabled button, undoing any disable from an earlier
				// locked state.
				pPanel.ActionButtonEnabled = true;
			} else {
				pPanel.ActionButtonText = languageManager.GetText("ms_button_buy");
				
				pPanel.SetCoinCost(hatData.GetCoinCost());
				
				pPanel.SubCaption = string.Empty;

				// A hat with Locked set shows the ms_locked text and hides its cost instead of the
				// rank-lock text.
				if(hatData.Locked){
					pPanel.LockDescription = string.Format(languageManager.GetText("ms_locked"), hatData.LevelLock + 1);
					
					pPanel.HideCost();
				}else{
					// "Locked until level {0}"
					pPanel.LockDescription = string.Format(languageManager.GetText("ms_locked_by_rank"), hatData.LevelLock + 1);
				}
				
				pPanel.Description = languageManager.GetText(hatData.DescriptionStringId);
				
				pPanel.IsEquipIconVisible = false;
				
				pPanel.ActionButtonEnabled = !locked;
			}
		}
	}

	/// <summary>
	/// Maps the item's slot to the matching inventory check; a slot other than pants, shirt or skin
	/// counts as not owned.
	/// </summary>
	protected bool HasItem(ClothesCostData.ClothingColorData pData) {
		var clothes = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory;
		switch (pData.Slot) {
		case ClothesCostData.ClothingSlot.Pants:
			return clothes.HasPantsColor(pData.ColorIndex);

		case ClothesCostData.ClothingSlot.Shirt:
			return clothes.HasShirtColor(pData.ColorIndex);

		case ClothesCostData.ClothingSlot.Skin:
			return clothes.HasSkinColor(pData.ColorIndex);

		default:
			return false;
		}
	}
	
	/// <summary>
	/// Returns -1 for an unknown slot, so a panel compares as equipped there only if its ColorIndex
	/// is also -1.
	/// </summary>
	protected int GetEquippedIndexForSlot(ClothesCostData.ClothingSlot pSlot) {
		var profile = PlayerProfileRegistry.Instance.ActiveProfile;
		switch (pSlot) {
		case ClothesCostData.ClothingSlot.Pants:
			return profile.EquippedPantsColorIndex;

		case ClothesCostData.ClothingSlot.Shirt:
			return profile.EquippedShirtColorIndex;

		case ClothesCostData.ClothingSlot.Skin:
			return profile.EquippedSkinColorIndex;

		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Adds the color to the inventory for the given slot; an unknown slot changes nothing.
	/// </summary>
	protected void GiveSlot(ClothesCostData.ClothingSlot pSlot, int pIndex) {
		var clothes = PlayerProfileRegistry.Instance.ActiveProfile.ClothingInventory;
		switch (pSlot) {
			case ClothesCostData.ClothingSlot.Pants:
				clothes.GivePantsColor(pIndex);

				break;
			case ClothesCostData.ClothingSlot.Shirt:
				clothes.GiveShirtColor(pIndex);

				break;
			case ClothesCostData.ClothingSlot.Skin:
				clothes.GiveSkinColor(pIndex);

				break;
		}
	}
	
	/// <summary>
	/// Each equip ends with a deferred mannequin rebuild, so buying clothing, which calls GiveSlot
	/// then EquipSlot, triggers one rebuild.
	/// </summary>
	protected void EquipSlot(ClothesCostData.ClothingSlot pSlot, int pIndex) {
		var profile = PlayerProfileRegistry.Instance.ActiveProfile;
		switch (pSlot) {
			case ClothesCostData.ClothingSlot.Pants:
				profile.EquippedPantsColorIndex = pIndex;

				break;
			case ClothesCostData.ClothingSlot.Shirt:
				profile.EquippedShirtColorIndex = pIndex;

				break;
			case ClothesCostData.ClothingSlot.Skin:
				profile.EquippedSkinColorIndex = pIndex;

				break;
		}
		
		RebuildMannequin();
	}

	// Update is called once per frame
	protected void Update () {
	}

	/// <summary>
	/// Dims the mannequin to 40% grey and shows the loading indicator right away. On the next frame
	/// it switches the huge_00 skin frame to the active profile's customization, rebuilds the
	/// mannequin and forces the Huge clip, rebuilds the in-game player sprite, then restores white
	/// and hides the indicator.
	/// </summary>
	public void RebuildMannequin(bool pUseCoRoutine=true) {
		LoadingIndicator.gameObject.SetActive(true);
		
		PlayerMannequin.Color = new Color(0.4f, 0.4f, 0.4f, 1f);

		uFuga.Instance.DelayToNextFrame(() => {
			PlayerSkinManager.Instance.SwitchSingleFrame("huge_00", PlayerProfileRegistry.Instance.ActiveProfile.GetCustomizationSettings());
				PlayerMannequin.Rebuild(false);
				PlayerMannequin.ForcePlay(PlayerBodySprite.BodySpriteClipId.Huge);

			GameContext.Player.Sprite.Rebuild(false);
			
			LoadingIndicator.gameObject.SetActive(false);
			PlayerMannequin.Color = UnityEngine.Color.white;
		});
	}
}
