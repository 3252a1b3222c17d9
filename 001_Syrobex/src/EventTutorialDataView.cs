/*
 * Fills one tutorial page with an image and a caption, either from an event description, whose
 * image name is built from the event id and resource, or from sub-tutorial data, whose image name
 * and text are used as given.
 */
using UnityEngine;
using UnityEngine.UI;

// イベントチュートリアルの表示用Prefab
public class EventTutorialDataView : PrefabBehaviour {

  [SerializeField, DisplayName("イベントチュートリアル画像")]
  private GameImageView imgTutorial = null;

  [SerializeField, DisplayName("イベントチュートリアル説明")]
  private Text txtDescription = null;

  // ----------------------------------------------------------------------------------------
  // public.
  // ----------------------------------------------------------------------------------------

  /// <summary>
  /// データを表示する.
  /// </summary>
  /// <param name="mstEventDescription"></param>
  public void InitDataView(MstEventDescription mstEventDescription) {
    // 画像設定
    imgTutorial.LoadImageName(string.Format(
      DEFINE_FILE.EVENT.EVENT_DESCRIPTION_FORMAT, mstEventDescription.eventId, mstEventDescription.resource));
    // 説明設定
    txtDescription.SetLabel(mstEventDescription.text);
  }

  public void InitDataView(SubTutorialData subTutorialData) {

    // 画像
    imgTutorial.LoadImageName(subTutorialData.subTutorialResource);
    // 説明
    txtDescription.SetLabel(subTutorialData.subTutorialDiscription);
  }

}
