// Stand-in for UniRx (reactive extensions for Unity): Unit, the value of streams that carry no data.
namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }
}
