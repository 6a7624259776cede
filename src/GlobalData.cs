/*
 * An empty MonoBehaviour component that holds no fields or behavior.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class GlobalData : MonoBehaviour
    {
    }
}
