/*
 * Modal showing transfer progress as a slider, a percentage and a count; it closes itself when the
 * finished count equals the total.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransfarLoaderView : ModalController
{
	public bool isFinished { get; private set; }
	[SerializeField][DisplayName("パーセント")] private Text txtParcent;
	[SerializeField][DisplayName("個数")] private Text txtCount;
	[SerializeField][DisplayName("進行度スライダー")] private Slider slider;

	private float parcent
	{
		get 
		{
			// A total of zero or less counts as complete (1.0). Otherwise 3 of 4 gives 0.75, shown
			// as 75%.
			if(total <= 0) {return 1.0f;}
			return (float)finish / (float) total;
		}
	}

	private int total;
	private int finish;

	public void SetData(int total, int finish)
	{
		this.total = total;
		ViewUpdate(finish);
	}

	public void ViewUpdate(int finish)
	{
		this.finish = finish;
		slider.value = parcent;
		SetParcent();

		// isFinished turns true only after the disappear finishes.
		if(finish == total) {
			ViewWillDisappear((_me) => 
			{
				isFinished = true;
			});
		}
	}
	
	private void SetParcent()
	{
		var percent = string.Format("{0}%", (int)(parcent * 100.0f));
		txtParcent.SetLabel(percent);
		txtCount.SetLabel(string.Format("{0}/{1}", finish, total));
	}
}
