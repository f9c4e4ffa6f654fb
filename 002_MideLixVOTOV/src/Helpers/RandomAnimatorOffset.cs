/*
 * On Awake, sets the Animator's float parameter Offset to a random value in [0, 1], so each
 * instance gets its own value.
 */
using UnityEngine;

namespace MideLix.VOTOV.Helpers
{
    [RequireComponent(typeof(Animator))]
    public class RandomAnimatorOffset : MonoBehaviour
    {
        static readonly int offsetAnimatorParam = Animator.StringToHash("Offset");

        void Awake()
        {
            GetComponent<Animator>().SetFloat(offsetAnimatorParam, Random.Range(0f, 1f));
        }
    }
}
