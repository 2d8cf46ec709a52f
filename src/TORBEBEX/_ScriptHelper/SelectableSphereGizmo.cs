/*
 * An empty MonoBehaviour with no fields or methods; attaching it adds no behaviour.
 */
using UnityEngine;

namespace TORBEBEX._ScriptHelper
{
    public class SelectableSphereGizmo : MonoBehaviour
    {
    }
}
