/*
 * Camera adaptor that keeps every base default and reports only the mode name "None".
 */
namespace MovementSystem
{
    using UnityEngine;

    public sealed class MovementCameraAdaptorNull : MovementCameraAdaptor
    {
        //------------------------------------------------------------------------------------

        public override string GetModeName()
        {
            return "None";
        }
    };
}
