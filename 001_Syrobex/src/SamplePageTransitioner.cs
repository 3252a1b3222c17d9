/*
 * A page that shows the pageTransitioner object before the base appear handling runs, and hides it
 * before the base disappear handling runs; Init only logs.
 */
using UnityEngine;


public class SamplePageTransitioner : PageController
{
	public Transform pageTransitioner;

	public void Init()
	{
		AppDebug.LogError("SamplePageTransitioner Init", "Develop");
	}
	
	protected override void ViewActionWillApper()
	{
		UtilComponent.SetActive(pageTransitioner, true);
		base.ViewActionWillApper();
	}


	override protected void ViewActionWillDisappear()
	{
		UtilComponent.SetActive(pageTransitioner, false);
		base.ViewActionWillDisappear();
	}
}
