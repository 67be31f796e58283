// Stands in for UIEffect (Coffee.UIExtensions): the effect component (grayscale and the like on a UI
// graphic; only switched on and off here) and the parameter texture src/'s IParameterTexture names.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIEffect : MonoBehaviour
    {
    }

    public class ParameterTexture
    {
    }
}
