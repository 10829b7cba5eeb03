namespace GARRAREX.Tutorial
{
    public partial class TutorialSetup
    {
    }
}
