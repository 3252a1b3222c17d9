/*
 * Scrolls a UI Text sideways inside a display area when its label is wider than that area.
 * SetLabel builds a looping list of wait and move commands for the chosen Type and starts the
 * first one. Each frame, Update runs the current command through Wait or Move, and Next steps
 * through the list, going back to the first command after the last.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollText : ContentsBehaviour {

	public enum Type
	{
		Type1,
		Type2,
		Type3,
	}

	/// <summary>
	/// One step of a scroll sequence: either a pause of wait seconds, or a move from start to end
	/// taking wait seconds.
	/// </summary>
	class Commad
	{
		public bool move;
		public float wait;
		public Vector3 start;
		public Vector3 end;

		public Commad( float t )
		{
			move	= false;
			wait	= t;
			start	= Vector3.zero;
			end		= Vector3.zero;
		}

		public Commad( float t, Vector3 st, Vector3 ed )
		{
			move	= true;
			wait	= t;
			start	= st;
			end		= ed;
		}
	}

	[SerializeField]
	[DisplayName("表示幅")]
	private RectTransform		dispTransform = null;
	[SerializeField]
	[DisplayName("ターゲット")]
	private Text				text = null;

	[DisplayName("スクロール開始までの待機時間")]
	public float				startWaitTime = 1.0f;
	[DisplayName("スクロール終了後の待機時間")]
	public float				endWaitTime = 1.0f;
	[DisplayName("スクロール時間")]
	public float				moveTime = 1.0f;

	private List< Commad >		commandList = new List< Commad >();

	private Vector3				start;
	private bool				scroll;
	private float				deltaTime;

	[Tooltip("Type1:開始待機→左に完全スクロール→終了待機→開始位置に戻る\nType2:開始待機→左に完全スクロール→終了待機→右端からスクロールイン\nType3:開始待機→左に表示されていない分だけスクロール→終了待機→開始位置に戻る")]
	public Type					type;

	private Commad				command;
	private int					index;

	/// <summary>
	/// Turns the component off if either reference is missing, so Update never runs. Otherwise it
	/// stores the text's resting position, which every sequence starts from and returns to.
	/// </summary>
	void Awake()
	{
		if ( null == text || null == dispTransform ) {
			enabled	= false;
			return;
		}
		start	= text.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if ( scroll && command != null ) {
			if ( command.move ) {
				Move( command );
			}
			else {
				Wait( command );
			}
		}
	}

	void Wait( Commad cmd )
	{
		deltaTime	+= Time.deltaTime;
		if ( deltaTime > cmd.wait ) {
			Next();
		}
	}

	/// <summary>
	/// Lerp clamps the rate to 0..1. A zero-length move gives rate 0, so the text jumps to start
	/// and the step ends on the next frame with positive deltaTime.
	/// </summary>
	void Move( Commad cmd )
	{
		deltaTime	+= Time.deltaTime;
		float	rate	= cmd.wait > 0.0f ? deltaTime / cmd.wait : 0.0f; 
		text.transform.localPosition	= Vector3.Lerp( cmd.start, cmd.end, rate );

		if ( deltaTime > cmd.wait ) {
			Next();
		}
	}

	void Next()
	{
		// Wrapping to 0 makes the sequence repeat for as long as scroll stays true.
		index++;
		if ( index >= commandList.Count ) {
			index	= 0;
		}
		command		= commandList[ index ];
		deltaTime	= 0.0f;
	}

	public void SetLabel( string label )
	{
		commandList.Clear();
		text.transform.localPosition	= start;
		text.SetLabel( label );

		// Example: a preferredWidth of 250.7 truncates to 250, giving w = 260. Only text wider
		// than the display area scrolls.
		var w	= ( int )text.preferredWidth + 10;
		if ( dispTransform.sizeDelta.x < w ) {
			var s	= text.rectTransform.sizeDelta;
			s.x		= w;
			text.rectTransform.sizeDelta	= s;

			Vector3			pos	= start;
			if ( type == Type.Type1 ) {
				pos.x	-= w;
				commandList.Add( new Commad( startWaitTime ) );
				commandList.Add( new Commad( moveTime, start, pos ) );
				commandList.Add( new Commad( endWaitTime ) );
				commandList.Add( new Commad( 0.0f, start, start ) );
			}
			else if ( type == Type.Type2 ) {
				pos.x	-= w;
				commandList.Add( new Commad( startWaitTime ) );
				commandList.Add( new Commad( moveTime, start, pos ) );
				commandList.Add( new Commad( endWaitTime ) );

				pos.x			= start.x + dispTransform.sizeDelta.x;
				commandList.Add( new Commad( moveTime, pos, start ) );
			}
			else if ( type == Type.Type3 ) {
				// Moves left only by the hidden part: with w = 260 and a display width of 200,
				// pos.x = start.x - 60.
				pos.x	-= w - dispTransform.sizeDelta.x;
				commandList.Add( new Commad( startWaitTime ) );
				commandList.Add( new Commad( moveTime, start, pos ) );
				commandList.Add( new Commad( endWaitTime ) );
				commandList.Add( new Commad( 0.0f, start, start ) );
			}

			deltaTime	= 0.0f;
			index		= 0;
			command		= commandList[ index ];
			scroll		= true;
		}
		else {
			// A label that fits stops scrolling and clears the current command, leaving the text
			// at start.
			deltaTime	= 0.0f;
			index		= 0;
			command		= null;
			scroll		= false;
		}
	}

	public void SetColor( Color col )
	{
		text.color	= col;
	}

	public void ResetCommand()
	{
		// Clears only the current command's start. Other commands and the text position are
		// unchanged.
		if ( command != null ) {
			command.start	= Vector3.zero;
		}
		rectTransform.SetLocalPositionX( 0.0f );
	}
}
