// Stand-in of the Standard Assets image effects namespace (engine stand-in, see README): the game
// imports it; nothing renders here, so the one effect base it holds does nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : UnityEngine.MonoBehaviour { }
}
