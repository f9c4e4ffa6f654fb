/*
 * A component type that declares no members beyond what MonoBehaviour provides.
 */
using UnityEngine;

namespace MideLix.VOTOV.Data
{
    public class DatabaseBuilder : MonoBehaviour
    {
    }
}
