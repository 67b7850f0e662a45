// Stand-in for the SleekRender post-processing settings asset: the scripts only hold a reference to it.
namespace SleekRender
{
    public class SleekRenderSettings : UnityEngine.Object
    {
    }
}
