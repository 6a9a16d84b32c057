/*
 * Two callbacks: one for a panel closing, one for rankings having loaded.
 */
namespace Melrevex
{
    public interface IMenuManagerMessageHandler
    {
        void OnClosePanel();
        void OnRankingsLoaded();
    }
}
