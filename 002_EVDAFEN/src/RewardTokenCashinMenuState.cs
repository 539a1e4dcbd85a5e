/*
 * Runs the reward token opening screen: tokens are opened one at a time, a first tap cracks the
 * current token and, after the reveal, a second tap continues to the next token or leaves. The
 * PostGameParameters given to EnterState are shared state: rewardTokensOpened and
 * rewardTokensCollected drive the loop, bonus token rewards extend it, and when the counts meet
 * the profiles are saved and the same object goes to the stunt cash-in or post-game state. Two
 * flags gate taps so a token can't be opened twice or skipped mid-tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardTokenCashinMenuState : MenuState
{
  public IceCube OpenableToken;
  
  public tk2dTextMesh InstructionText;
  public tk2dTextMesh ItemNameText;
  public TransformBistate HeaderText;
  
  public tk2dSprite ItemIcon;
  
  public RewardTokenQueue RewardTokenQueue;
  
  public SimpleSun Shine;
  
  public StuntManager StuntManager;
  
  public RewardTokenDatabase RewardTokenDatabase;
  public CollectibleDatabase CollectibleDatabase;
  
  protected TransformBistate TokenBistate;
  protected TransformBistate InstructionsBistate;

  protected PostGameParameters _postgameParameters;

  protected bool _tapTokenEnabled = false;
  protected bool _tapToContinueEnabled = false;

  /// <summary>
  /// Caches the bistates used for every token and hides the shine at once with a zero fade time.
  /// </summary>
  void Awake()
  {
    TokenBistate = OpenableToken.GetComponent<TransformBistate>();
    InstructionsBistate = InstructionText.GetComponent<TransformBistate>();

    Shine.FadeOut(0.0f);
  }

  /// <summary>
  /// Throws ArgumentException unless given PostGameParameters. SpeedMod is reset to 1 so opening
  /// speed-ups from an earlier visit don't carry over.
  /// </summary>
  public override void EnterState(object pExtraParameter = null)
  {
    if(pExtraParameter is PostGameParameters == false)
    {
      throw new System.ArgumentException("pExtraParameter must be of type PostGameParameters");
    }
    
    _postgameParameters = (PostGameParameters) pExtraParameter;

    InstructionsBistate.SnapOut();
    
    OpenableToken.SpeedMod = 1.0f;  
    
    ShowToken();

    ItemNameText.GetComponent<TransformBistate>().SnapOut();

    Invoke("OnEnteredState", TweenInBistates());
  }
  
  public override void LeaveState()
  {
    Invoke("OnLeftState", TweenOutBistates());
    
    Shine.FadeOut(0.3f);
  }
  
  /// <summary>
  /// The queue shows tokens still waiting besides the one on screen: collected 3, opened 1 gives 1.
  /// Taps stay disabled until the token's tween-in time has passed.
  /// </summary>
  private void ShowToken()
  {
    InstructionText.text = EVDAFEN.LanguageManager.Instance.GetText("rt_instructions");
    EVDAFEN.tk2dExtensions.WordWrap(InstructionText, 8);
    InstructionText.Commit();
    
    InstructionsBistate.TweenIn();

    RewardTokenQueue.ShowTokens(_postgameParameters.rewardTokensCollected - _postgameParameters.rewardTokensOpened - 1);

    Shine.FadeOut(0.3f);
    
    _tapTokenEnabled = false;
    
    TokenBistate.SnapOut();
    OpenableToken.Reset();
    
    // Show animation
    // Activate tap, after it has been shown
    Invoke("TokenTweenFinished", TokenBistate.TweenIn());

  }
  
  private void TokenTweenFinished()
  {
    _tapTokenEnabled = true;
  }

  /// <summary>
  /// Two-phase tap: with _tapTokenEnabled it starts opening; with _tapToContinueEnabled, set at the
  /// end of the opening sequence, it hides the reveal and either shows the next token or leaves.
  /// Each flag is cleared before acting, so extra taps in between do nothing.
  /// </summary>
  void OnTapToken()
  {
    if(_tapTokenEnabled == true)
    {
      _tapTokenEnabled = false;

      StartCoroutine(OpenIceCubeSequence());
    }
    
    if(_tapToContinueEnabled == true)
    {
      _tapToContinueEnabled = false;
      
      // Hide
      InstructionsBistate.TweenOut();
      ItemNameText.GetComponent<TransformBistate>().TweenOut();
      ItemIcon.GetComponent<TransformBistate>().TweenOut();
      
      if(_postgameParameters.rewardTokensOpened < _postgameParameters.rewardTokensCollected)
      {
        ShowToken();
      }
      else
      {
		    EVDAFEN.PlayerProfileRegistry.Instance.SaveProfiles();
		    
        // Stunt completion is read when leaving and decides whether stunts are cashed in before
        // the results screen.
        _postgameParameters.completedStunts = StuntManager.HasCompletedStunts;
        
        if(_postgameParameters.completedStunts)
        {
				  MenuStateCollection.SwitchToState("StuntCashin", _postgameParameters);
		    }
		    else
		    {
				  MenuStateCollection.SwitchToState("Postgame", _postgameParameters);
		    }
      }
    }
  }

  /// <summary>
  /// Each open shortens the reveal: SpeedMod is multiplied by 0.8 with a floor of 0.1, so waits of
  /// 0.69 × SpeedMod run 0.552 s, 0.442 s, 0.353 s and so on. The reward is drawn first because its
  /// type and sound set the Open flag.
  /// </summary>
  private IEnumerator OpenIceCubeSequence()
  {  
    var reward = RewardTokenDatabase.GetRandomReward();
    
    OpenableToken.SpeedMod = Mathf.Max(0.1f, OpenableToken.SpeedMod * 0.8f);
    // The flag is true only for non-coin rewards that have no open sound of their own.
    OpenableToken.Open(reward.Type != RewardTokenDatabase.RewardType.Coins && reward.OpenSound == null);
    
    InstructionsBistate.TweenOut();
    HeaderText.TweenOut();
    
    yield return new WaitForSeconds(0.69f * OpenableToken.SpeedMod);
    
    GiveReward(reward);
    // Counted after GiveReward, so a bonus token reward has already raised rewardTokensCollected
    // when the continue tap compares the two counts.
    _postgameParameters.rewardTokensOpened += 1;
    StuntManager.CashedRewardToken();
    
    InstructionText.text = EVDAFEN.LanguageManager.Instance.GetText("rt_taptocontinue");
    EVDAFEN.tk2dExtensions.WordWrap(InstructionText, 8);
    InstructionText.Commit();
    
    InstructionsBistate.TweenIn();
    
    _tapToContinueEnabled = true;
  }
  
  /// <summary>
  /// Coin and bonus token rewards parse ItemIdOrCount as an integer count; boosters and kickbacks
  /// pass it as a booster id with quantity 1. The icon sprite is looked up by name in the reward's
  /// own collection, with the name taken from the drawn collectible for collectibles.
  /// </summary>
  private void GiveReward(RewardTokenDatabase.Reward pReward)
  {
    var lm = EVDAFEN.LanguageManager.Instance;
    var rewardText = string.Empty;
    
    var doShowIcon = true;
    var doPlaySound = true;
    
    switch(pReward.Type)
    {
      case RewardTokenDatabase.RewardType.Coins:
        {
          var coins = int.Parse(pReward.ItemIdOrCount);
          rewardText = lm.GetText(pReward.ItemStringId, coins);
          
          ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
          EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.GiveCoins(coins);
          
          break;
        }
      case RewardTokenDatabase.RewardType.BonusRewardTokens:
        {
          var tokens = int.Parse(pReward.ItemIdOrCount);
          rewardText = lm.GetText(pReward.ItemStringId, tokens);
          
          ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
          // Extra tokens lengthen the loop, and the queue is redrawn with the new remaining count.
          _postgameParameters.rewardTokensCollected += tokens;
          RewardTokenQueue.ShowTokens(_postgameParameters.rewardTokensCollected - _postgameParameters.rewardTokensOpened - 1);

          break;
        }
      case RewardTokenDatabase.RewardType.Booster:
        {
          rewardText = lm.GetText(pReward.ItemStringId);
          
          ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
          EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GiveForcedUseBoosters(pReward.ItemIdOrCount, 1);
          
          break;
        }
      case RewardTokenDatabase.RewardType.InstantKickback:
        {
          rewardText = lm.GetText(pReward.ItemStringId);
          
          ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(pReward.IconId));
          EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.BoosterInventory.GiveForcedUseBoosters(pReward.ItemIdOrCount, 1);
          
          break;
        }
      case RewardTokenDatabase.RewardType.Collectible:
        {
          var collectible = GetRandomCollectible();
          
          // A null collectible means nothing left to award: the nothing text, no icon, no sound
          // and no inventory change.
          if(collectible == null)
          {
            rewardText = lm.GetText("rt_reward_nothing");
            
            doShowIcon = false;
            doPlaySound = false;
          }
          else
          {
            rewardText = lm.GetText(pReward.ItemStringId);
          
            ItemIcon.SwitchCollectionAndSprite(pReward.IconCollection, pReward.IconCollection.GetSpriteIdByName(collectible.RewardTokenIconId));
            EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.GiveCollectible(collectible.Id);
          }
          break;
        }
      default:
        {
          // Unknown types show the nothing text without an icon; doPlaySound stays true, so the
          // reward's open sound can still play.
          rewardText = lm.GetText("rt_reward_nothing");

          doShowIcon = false;
          break;
        }
    }
    
    if(pReward.OpenSound != null && doPlaySound)
    {
      EVDAFEN.Audio.Play(pReward.OpenSound);
      Debug.Log("Reward Sound " + pReward.OpenSound.name);
    }
    
    Debug.Log("Reward " + pReward.Type + " " + pReward.ItemIdOrCount + " " + pReward.ItemStringId);
    
    ItemNameText.text = rewardText.ToUpper();
    ItemNameText.Commit();
    ItemNameText.GetComponent<TransformBistate>().TweenIn();

    if(doShowIcon == true)
    {
      ItemIcon.GetComponent<TransformBistate>().TweenIn();
    
      Shine.FadeIn(0.3f);
    }
    else
    {
      ItemIcon.GetComponent<TransformBistate>().SnapOut();
    }
  }

  /// <summary>
  /// Gathers every collectible the profile does not own yet and picks one with
  /// RandomExtensions.Choose; GiveReward treats a null result as none available.
  /// </summary>
  private CollectibleDatabase.CollectibleData GetRandomCollectible()
  {
    var collectibles = new List<CollectibleDatabase.CollectibleData>();
    
    foreach(var collectible in CollectibleDatabase.Collectibles)
    {
      if(EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(collectible.Id) == false)
      {
        collectibles.Add(collectible);
      }
    }
    
    return EVDAFEN.RandomExtensions.Choose(collectibles);
  }

  /// <summary>
  /// True when every id except selfId is owned; an empty array, or one holding only selfId, gives
  /// true.
  /// </summary>
  private bool OwnAllButSelf(string selfId, string[] ids)
  {
    var inventory = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory;
    
    foreach(var id in ids)
    {
      if(selfId != id && inventory.HasCollectible(id) == false)
      {
        return false;
      }
    }
    
    return true;
  }
  
  /// <summary>
  /// Ids in database order, one per entry.
  /// </summary>
  private string[] GetCollectibleIds()
  {
    var ids = new string[CollectibleDatabase.Collectibles.Length];
    
    for(int i = 0; i < CollectibleDatabase.Collectibles.Length; i++)
    {
      ids[i] = CollectibleDatabase.Collectibles[i].Id;
    }
    
    return ids;
  }

  /// <summary>
  /// Back acts as a tap, so it opens or continues exactly as touching the token would.
  /// </summary>
  protected override void OnBack()
  {
    OnTapToken();
  }
}
