/*
 * A modal dialog that shows a set of buttons chosen by a button type and sizes its main panel to
 * fit the message text. DisplaySetting reads optional settings from AppData before the dialog
 * appears. ViewActionWillApper then enables the buttons for the type and spaces them, and sets the
 * panel height, text pivot and scrolling. Set*Button keeps each caller action in a field and puts
 * the matching On* handler in its place. That handler either passes the kept action to HideModal
 * or calls it directly, depending on auto_hidden. The NONE type shows no buttons, and Update hides
 * the dialog once waitSeconds has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonStandardModalController : ModalController {

    [SerializeField]
    [DisplayName("最大サイズ")]
    private float max = 420f;

    [SerializeField]
    [DisplayName("中央ボタン")]
    protected ButtonComponent centerButton;

    [SerializeField]
	private RectTransform mainGroup;

    [SerializeField]
    [DisplayName("背景")]
    protected Image bgImage;

    [SerializeField]
    [DisplayName("背景画像")]
    protected Sprite bgSprite;

    [SerializeField]
    [DisplayName("最小サイズ")]
    private float min;

    [SerializeField]
    [DisplayName("ボタングリッド")]
    private LayoutGroup layoutGroup;

    /// <summary>
    /// Applied only for the THREE type, and only when layoutGroup is horizontal.
    /// </summary>
    [SerializeField]
    private float threeButtonSpacing = 30f;

    /// <summary>
    /// Overwritten by the "button_type" setting. It stays BOTH when that key is absent.
    /// </summary>
    private BTN_TYPE buttonType = BTN_TYPE.BOTH;

    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// Measured in milliseconds, because Update compares it with TotalMilliseconds. The default of
    /// 1500 is 1.5 seconds.
    /// </summary>
    public int waitSeconds = 1500;

    /// <summary>
    /// Set only by the NONE type. Update clears it before calling HideModal, so the timeout fires
    /// once.
    /// </summary>
    private bool isSelfDestroy;
    private DateTime startTime;
    private bool isAutoHidden = true;

    /// <summary>
    /// These hold the caller's own actions, because the button options carry the On* handlers
    /// instead.
    /// </summary>
    protected System.Action decideAction;
    protected System.Action cancelAction;
    protected System.Action centerAction;


    protected override void Awake()
    {
        base.Awake();
        // Gives the center button a default label and OnCenterButton handler, so it works even if
        // SetCenterButton is never called. In that case centerAction stays null.
        this.centerButton.SetBtnInit( new BtnOption("いいえ",2,this.OnCenterButton) );
    }

    public override void DisplaySetting( AppData data )
    {
        base.DisplaySetting( data );

        // Every key is optional, and a missing key keeps the current value.
        if( data.ContainsKey( "button_type" ) )
        {
            this.buttonType = ( BTN_TYPE )(int)data["button_type"];
        }

        if( data.ContainsKey( "auto_hidden" ) )
        {
            this.isAutoHidden = ( bool )data["auto_hidden"];
        }

        if( data.ContainsKey( "title_alignment" ) )
        {
            this.txtTitle.alignment = ( TextAnchor )(int)data["title_alignment"];
        }

        if( data.ContainsKey( "title_fontSize" ) )
        {
            this.txtTitle.fontSize = ( int )data["title_fontSize"];
        }

        if (data.ContainsKey("width"))
        {
            // Only the width changes here. ViewActionWillApper recomputes the height from the
            // message afterwards.
            Vector2 v = new Vector2((float)data["width"], this.mainGroup.sizeDelta.y);
            this.mainGroup.sizeDelta = v;
        }
    }

    protected override void ViewActionWillApper()
    {
        // Stays 0 unless the type is THREE. A value of 0 leaves the layout group's existing
        // spacing unchanged.
        float spacing = 0f;

        // All buttons are disabled first, so only the ones the switch enables end up active.
        if ( null != this.decideButton )
        {
            this.decideButton.Disable();
        }
        if (null != this.cancelButton)
        {
            this.cancelButton.Disable();
        }
        if (null != this.centerButton)
        {
            this.centerButton.Disable();
        }

        // Taken on every appearance. The NONE timeout in Update is measured from here.
        this.startTime = DateTime.Now;
        switch ( this.buttonType )
		{
            case BTN_TYPE.NONE:
                this.isSelfDestroy = true;
                break;
			case BTN_TYPE.DONE:
                if (null != this.decideButton)
                {
                    this.decideButton.Enable();
                }
				break;
			case BTN_TYPE.BOTH:
                if (null != this.decideButton)
                {
                    this.decideButton.Enable();
                }
                if (null != this.cancelButton)
                {
                    this.cancelButton.Enable();
                }
                
				break;
			case BTN_TYPE.CLOSE:
                if (null != this.cancelButton)
                {
                    this.cancelButton.Enable();
                }
				break;

            case BTN_TYPE.THREE:
                if (null != this.decideButton)
                {
                    this.decideButton.Enable();
                }
                if (null != this.cancelButton)
                {
                    this.cancelButton.Enable();
                }
                if (null != this.centerButton)
                {
                    this.centerButton.Enable();
                }

                spacing = this.threeButtonSpacing;
                break;

            // Any other type value shows only the cancel button, like CLOSE.
            default:
                if (null != this.cancelButton)
                {
                    this.cancelButton.Enable();
                }
                break;

        }

        if (null != this.layoutGroup)
        {
            // Vertical groups get a layout pass but no spacing change.
            if (this.layoutGroup as HorizontalLayoutGroup)
            {
                if( spacing > 0f )
                {
                    HorizontalLayoutGroup hGroup = this.layoutGroup as HorizontalLayoutGroup;
                    hGroup.spacing = spacing;
                }
                this.layoutGroup.SetLayoutHorizontal();
            }
            else if (this.layoutGroup as VerticalLayoutGroup)
            {
                this.layoutGroup.SetLayoutVertical();
            }
        }

		base.ViewActionWillApper();
        if (null != this.mainGroup)
        {
			Vector2 groupSize = this.mainGroup.sizeDelta;
            var _tg = new TextGenerator();
            if (!string.IsNullOrEmpty(this.txtMessage.text))
            {
                var hyphenatedText = this.txtMessage.text;
                var areaWidth = groupSize.x;
                // The message is reflowed for the current panel width before its lines are
                // counted.
                hyphenatedText = Syrobex.HyphenationJpnUtility.GetFormatedText(this.txtMessage, hyphenatedText, areaWidth);
                this.txtMessage.SetLabel(hyphenatedText);
            }
            _tg.Populate(this.txtMessage.text, this.txtMessage.GetGenerationSettings(new Vector2(groupSize.x, max)));
            // Turns the line count into a pixel height: lines × (fontSize + int(lineSpacing ×
            // fontSize)). For example, 3 lines at fontSize 30 and lineSpacing 0.2 give 3 × (30 +
            // 6) = 108.
            var lineNum = _tg.lineCount * (this.txtMessage.fontSize + (int)(this.txtMessage.lineSpacing * this.txtMessage.fontSize));

            // Text that fits is sized to its height, clamped to at least min. For example, with
            // min 200 a height of 108 becomes 200. The text is centred with its y offset at
            // -lineNum/2, here -54, and scrolling is off.
            if (lineNum < max)
            {
                if (lineNum < min)
                {
                    groupSize.y = min;
                }
                else
                {
                    groupSize.y = lineNum;
                }


				if (null != this.txtMessage)
				{
					var messagePos = this.txtMessage.rectTransform.anchoredPosition;
					this.txtMessage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
					messagePos.y = -lineNum / 2f;
					this.txtMessage.rectTransform.anchoredPosition = messagePos;
				}
                if( null != this.scrollRect )
                {
                    this.scrollRect.vertical = false;
                }
            }
            else
            {
                // Taller text caps the panel at max. A top pivot makes the text start at the top,
                // and vertical scrolling lets it be read.
                groupSize.y = max;

                if (null != this.txtMessage)
                {
                    this.txtMessage.rectTransform.pivot = new Vector2(0.5f, 1);
                }

                if( null != this.scrollRect )
                {
                    this.scrollRect.vertical = true;
                }
            }
			this.mainGroup.sizeDelta = groupSize;
        }
        // When the title root is inactive, the background switches to bgSprite.
        if ( null != this.gmoTitleRoot && !this.gmoTitleRoot.activeInHierarchy )
        {
            this.bgImage.sprite = this.bgSprite;
        }
    }

    protected void Update()
    {
        // Only the NONE type arms this timer. The dialog closes through the cancel path with
        // cancelAction.
        if( this.isSelfDestroy )
        {
            DateTime current = DateTime.Now;
            if( ( current - this.startTime ).TotalMilliseconds >= this.waitSeconds )
            {
                this.isSelfDestroy = false;
                this.HideModal( this.cancelAction );
            }
        }
    }

    public override void SetDecideButton( BtnOption option )
    {
        // The caller's BtnOption is changed in place: its action is swapped for OnDecideButton. A
        // null option leaves the previously stored decideAction as it was.
        if( null != option )
        {
            this.decideAction = option.action;
            option.action = this.OnDecideButton;
        }
        base.SetDecideButton( option );
    }

    public override void SetCancelButton( BtnOption option )
    {
        if( null != option )
        {
            this.cancelAction = option.action;
            option.action = this.OnCancelButton;
        }
        base.SetCancelButton( option );
    }

    //-----------------------------------------------
    public override void OnDecideButton()
    {
        // With auto_hidden off, the dialog stays open and only the stored action runs. A null
        // action is skipped.
        if( this.isAutoHidden )
        {
            this.HideModal( this.decideAction );
        }
        else
        {
            if( null != this.decideAction )
            {
                this.decideAction();
            }
        }
    }

    //-----------------------------------------------
    public override void OnCancelButton()
    {
        if( this.isAutoHidden )
        {
            this.HideModal( this.cancelAction );
        }
        else
        {
            if( null != this.cancelAction )
            {
                this.cancelAction();
            }
        }
    }

    //-----------------------------------------------
    public virtual void SetCenterButton( BtnOption option )
    {
        if( null != option )
        {
            this.centerAction = option.action;
            option.action = this.OnCenterButton;
        }

        // The center button is set up directly here rather than through the base class.
        this.centerButton.SetBtnInit(option);
    }

    //-----------------------------------------------
    public virtual void OnCenterButton()
    {
        if( this.isAutoHidden )
        {
            this.HideModal( this.centerAction );
        }
        else
        {
            if( null != this.centerAction )
            {
                this.centerAction();
            }
        }
    }
}
