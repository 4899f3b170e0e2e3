// Stand-in for the radial progress bar UI asset (namespace ProgressBar): it keeps the value that it
// would draw as a filled circle.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressRadialBehaviour : MonoBehaviour
    {
        public float Value { get; set; }
    }
}
