using UnityEngine;

namespace RoadCrossing
{
    /// <summary>
    /// The game's controls: swipes, or the left or right group of on-screen buttons.
    /// </summary>
    public class RCGGameController : MonoBehaviour
    {
        public bool swipeControls = true;
        public Transform leftControlsGroup;
        public Transform rightControlsGroup;
    }
}
