/*
 * Declares an abstract task whose subclasses supply the work through a parameterless Run.
 */
namespace Ralranor.UI
{
    public abstract class UITask
    {
        public abstract void Run();
    }
}
