// Stand-in for Unity Standard Assets' image effect BlurOptimized (a camera post effect). Nothing is
// rendered; the game only turns it on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour { }
}
