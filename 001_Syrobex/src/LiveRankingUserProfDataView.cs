/*
 * Shows a ranked player's profile popup with the ranking row, the player's comment and up to one
 * card per card slot. InitRankingUserProfile fills the row and comment, then queues card images
 * for download and hands the download to the access keeper. Card views are built or refreshed only
 * when the download callback runs, and the Animator's Open flag is set one frame later. Card views
 * are kept per slot in makedCardView across calls and reused, and ResetImage releases their
 * images. Closing clears Open and then calls the stored close callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveRankingUserProfDataView : PrefabBehaviour
{
    [SerializeField]
    private LiveRankingDataView rankerView;

    [SerializeField]
    private Animator mAnimator;

    [SerializeField]
    private Transform[] cardParents;
    /// <summary>
    /// One entry per cardParents slot, created on the first init; an entry stays null until its
    /// prefab load finishes.
    /// </summary>
    private CardBaseDataView[] makedCardView;

    [SerializeField]
    private Text userComment;

    [SerializeField]
    private ButtonComponent closeButton;

    private System.Action closeAction = null;


    private void Awake()
    {
        // Bound in Awake, so the close handler is in place before any profile is shown.
        closeButton.SetBtnInit(OnPushedCose);
    }

    public void ResetImage()
    {
        if (null != makedCardView)
        {
            foreach (var carView in makedCardView)
            {
                if (null != carView)
                {
                    carView.ResetImage();
                }
            }
        }

        // Runs after every card view has released its image, so the textures they held can be
        // unloaded.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// ユーザプロフィール初期ロード
    /// </summary>
    public void InitRankingUserProfile(LiveUserRankingApiData rankerData, LiveUserRankingProfData rankerProfile, System.Action closedAction)
    {
        // Called without a select callback, so the row's own button does nothing in this popup.
        if (null != rankerView)
        {
            rankerView.InitRankingInfo(rankerData);
        }

        if (null == makedCardView)
        {
            makedCardView = new CardBaseDataView[cardParents.Length];
        }

        userComment.SetLabel(rankerProfile.comment);

        closeAction = closedAction;

        // Card views are built only after the queued images are downloaded, and the open animation
        // waits one more frame after that.
        ResourceDownLoad _download = new ResourceDownLoad((_keeper) =>
        {
            LoadUnitCardView(rankerProfile);

            CallbackWaitForFrame(() =>
            {
                mAnimator.SetBool("Open", true);
            }, 1);
        });

        var unitIdArray = rankerProfile.unitCardIds;
        foreach (int cardId in unitIdArray)
        {
            // Ids missing from the card master queue no image, and LoadUnitCardView also hides or
            // skips those slots.
            if (Cache.mst.card.ContainsKey(cardId))
            {
                _download.AddCardListImage(Cache.mst.card[cardId], 0, false);
            }
        }
        // Starts the download through the access keeper; this method returns without waiting for
        // it.
        AppMgrs.access.AccessKeeperSet(_download);
    }

    private void LoadUnitCardView(LiveUserRankingProfData rankerProfile)
    {
        //カード
        for (int carIndex = 0; carIndex < cardParents.Length; carIndex++)
        {
            // Slots beyond the number of card ids are hidden, so a reused view does not keep
            // showing the card from an earlier profile.
            if (rankerProfile.unitCardIds.Length > carIndex)
            {
                int cardId = rankerProfile.unitCardIds[carIndex];
                // Copied to a local so the load callback writes into this iteration's slot instead
                // of the shared loop variable's final value.
                int viewIndex = carIndex;
                if (null != makedCardView[carIndex])
                {
                    if (Cache.mst.card.ContainsKey(cardId))
                    {
                        makedCardView[carIndex].gameObject.SetActive(true);
                        makedCardView[carIndex].InitBaseCardData(Cache.mst.card[cardId]);
                    }
                    else
                    {
                        makedCardView[carIndex].gameObject.SetActive(false);
                    }
                }
                else
                {
                    // A new view is loaded only for a known card id; with an unknown id the slot
                    // stays null and shows nothing.
                    if (Cache.mst.card.ContainsKey(cardId))
                    {
                        PrefabBehaviour.Load<CardListDataView>("Prefabs/Card/CardListView", cardParents[carIndex],
                            (cardView) =>
                            {
                                makedCardView[viewIndex] = cardView;
                                cardView.ViewWillApper(null);

                                // The card shown is a fresh UserCardData built from master data
                                // alone, unlike the reuse path, which calls InitBaseCardData.
                                var userCard = new UserCardData(Cache.mst.card[cardId]);

                                cardView.InitCardListData(userCard, null, null, AppDefine.CARD_DISP_PATTERN.LIVE_RANKING, true);
                            });
                    }
                }
            }
            else if (null != makedCardView[carIndex])
            {
                makedCardView[carIndex].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Calls closeAction without a null check, so InitRankingUserProfile must have stored a
    /// non-null callback first.
    /// </summary>
    public void OnPushedCose()
    {
        mAnimator.SetBool("Open", false);
        closeAction();
    }
}
