/*
 * Names the two directions a fade can run: in or out.
 */
namespace LANRAREX.Utilities
{
    public enum FadeMode
    {
        FADEIN,
        FADEOUT
    }
}
