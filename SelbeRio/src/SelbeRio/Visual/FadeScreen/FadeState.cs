/*
 * States FadeScreen raises through FadeEvent; UNDEFINED is the zero default.
 */
namespace SelbeRio.Visual.FadeScreen
{
    public enum FadeState
    {
        UNDEFINED,
        INVISIBLE,
        IN,
        VISIBLE
    }
}
