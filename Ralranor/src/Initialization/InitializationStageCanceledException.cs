/*
 * An exception whose message embeds a stage's InitDescription in a fixed template. A null stage,
 * or a null or empty description, puts a fixed placeholder text in the message instead.
 */
using System;

namespace Ralranor.Initialization
{
    public class InitializationStageCanceledException : Exception
    {
        public InitializationStageCanceledException(IInitializationStage stage) :
            this(stage == null ? null : stage.InitDescription) { }

        public InitializationStageCanceledException(string initDescription)
            : base(string.Format(
              "Abbruch in Phase <{0}>", string.IsNullOrEmpty(initDescription) ? "unbekannt" : initDescription)) { }
    }
}
