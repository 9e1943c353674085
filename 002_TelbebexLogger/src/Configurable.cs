/*
 * Lets a component receive its settings as a Configuration object.
 */
namespace Telbebex.Logger
{
    public interface Configurable
    {
        void setConfiguration(Configuration cfg);
    }
}
