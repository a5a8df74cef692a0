/*
 * An item of an infinite scroll snap: shows the settings it is given.
 */
namespace MyBear.UI.Common
{
    public interface IScrollSnapItem<TSettings>
    {
        void Init(TSettings settings);
    }
}
