/*
 * Value sets for camera exclusivity, camera modes, camera system setup state, camera type and
 * mouse events. In four of the five enums the last regular entry is endEnum; because values start
 * at 0, its value equals the number of entries before it, for example 3 in eCameraExclusiveType.
 */
namespace CameraSystem2
{
    public enum eCameraExclusiveType
    {
        Unassigned,
        SupportsExclusive,
        AlwaysOn,
        endEnum
    }

    public enum eCameraModes
    {
        Nothing,
        Debug,
        Frontend,
        ItemViewer,
        ItemViewerFurniture,
        Orbit,
        Paint,
        Photo,
        SpaceEditing,
        SpaceEditingOld,
        ThirdPerson,
        UGUI,
        WallHanging,
        SignUp,
        SimpleCinema,
        /// <summary>
        /// New modes belong above this line so that endEnum stays equal to the count of real modes
        /// (15 now); Unassigned then follows as 16.
        /// </summary>
        endEnum,
        /// <summary>No mode set yet; after endEnum so the mode count stays the same.</summary>
        Unassigned
    }

    public enum eCameraSystemState
    {
        None,
        SignUp,
        MainScene,
        FullySetup,
        endEnum
    }

    public enum eCameraType
    {
        Unassigned,
        UGUI,
        Frontend,
        Live,
        SignUp,
        endEnum
    }

    public enum eMouseEvent
    {
        MousePressed,
        MouseDown,
        MouseDrag,
        MouseRelease,
        MouseUp
    }
}
