/*
 * Records the characters typed in the current and previous frame, so callers can query keys by
 * string containment.
 */
using UnityEngine;

namespace NinjaToolset
{
    public class Inputs : MonoBehaviour
    {
        public static Inputs Instance;

        private string PrevFrame = "";
        private string CurrFrame = "";

        public Inputs()
        {
            Instance = this;
        }

        public void Update()
        {
            PrevFrame = CurrFrame;
            CurrFrame = Input.inputString.ToLowerInvariant();
        }

        public bool Down(string key) => CurrFrame.Contains(key);
        public bool Up(string key) => !Down(key);
        /// <summary>
        /// True only on the first frame a key appears: previous "" and current "5" gives
        /// Pressed("5") true.
        /// </summary>
        public bool Pressed(string key) => Down(key) && !PrevFrame.Contains(key);
        public bool Released(string key) => Up(key) && PrevFrame.Contains(key);
    }
}
