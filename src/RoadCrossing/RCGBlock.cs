/*
 * A trigger-driven block: when a collider with the target tag enters, it sends each configured
 * message to its tagged target, replays the hit animation, counts down towards removal and plays a
 * hit sound on the tagged sound source. An object named DeathFog also schedules coins and the
 * parents of LaneDestroyer-tagged colliders for destruction, before the tag check.
 */
using System;
using UnityEngine;

namespace RoadCrossing
{
    public class RCGBlock : MonoBehaviour
    {
        public RoadCrossing.Types.TouchFunction[] touchFunctions;
        public int removeAfterTouches;
        public string touchTargetTag = "Player";
        public string soundSourceTag = "GameController";
        /// <summary>
        /// Set in Start only when removeAfterTouches is positive, so zero or a negative value means
        /// touches never remove the block.
        /// </summary>
        internal bool isRemovable;
        public AnimationClip hitAnimation;
        public AudioClip soundHit;
        public Transform deathEffect;

        private void Start()
        {
            if (this.removeAfterTouches <= 0)
            {
                return;
            }
            this.isRemovable = true;
        }

        /// <summary>
        /// With removeAfterTouches at 2, the first matching touch drops it to 1 and the second to
        /// 0, which spawns deathEffect and destroys this object; the sound still plays afterwards
        /// in that same call.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Equals("Coin(Clone)") && this.gameObject.name.Equals("DeathFog"))
            {
                UnityEngine.Object.Destroy(other.gameObject, 2f);
            }
            if (other.tag.Equals("LaneDestroyer") && this.gameObject.name.Equals("DeathFog"))
            {
                UnityEngine.Object.Destroy(other.transform.parent.gameObject, 5f);
            }
            if (other.tag != this.touchTargetTag)
            {
                return;
            }
            for (int i = 0; i < this.touchFunctions.Length; i++)
            {
                RoadCrossing.Types.TouchFunction touchFunction = this.touchFunctions[i];
                if (touchFunction.targetTag != string.Empty && touchFunction.functionName != string.Empty)
                {
                    GameObject.FindGameObjectWithTag(touchFunction.targetTag).SendMessage(touchFunction.functionName, touchFunction.functionParameter);
                }
            }
            if (this.GetComponent<Animation>() && this.hitAnimation)
            {
                this.GetComponent<Animation>().Stop();
                // Stopping first restarts the clip from its beginning even if it is still playing.
                this.GetComponent<Animation>().Play(this.hitAnimation.name);
            }
            if (this.isRemovable)
            {
                this.removeAfterTouches--;
                if (this.removeAfterTouches <= 0)
                {
                    if (this.deathEffect)
                    {
                        UnityEngine.Object.Instantiate(this.deathEffect, base.transform.position, Quaternion.identity);
                    }
                    UnityEngine.Object.Destroy(this.gameObject);
                }
            }
            if (this.soundSourceTag != string.Empty && this.soundHit)
            {
                GameObject.FindGameObjectWithTag(this.soundSourceTag).GetComponent<AudioSource>().PlayOneShot(this.soundHit);
            }
        }
    }
}
