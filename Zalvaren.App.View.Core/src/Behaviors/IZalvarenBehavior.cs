/*
 * Contract through which an entry validation behavior reports whether its current input passes.
 */
namespace Zalvaren.App.View.Core.Behaviors
{
    public interface IZalvarenBehavior
    {
        bool IsBehaviorValid();
    }
}
