// Stand-in for Vexe (VFW): BetterBehaviour, the MonoBehaviour base class of Obstacle.
using UnityEngine;

namespace Vexe.Runtime.Types {
	public abstract class BetterBehaviour : MonoBehaviour {
	}
}
