/*
 * Contract for one stage of MultipleStagesInitializer, which calls Init in order and Deinit in
 * reverse.
 */
using System;
using System.ComponentModel;

namespace Ralranor.Initialization
{
    /// <summary>
    /// Eine Phase der mehrstufigen Initialisierung (siehe MultipleStagesInitializer).
    /// </summary>
    public interface IInitializationStage
    {
        string InitDescription { get; }

        string DeinitDescription { get; }

        /// <summary>
        /// When true, an exception from Init stops the whole run.
        /// </summary>
        bool IsCritical { get; }

        /// <summary>
        /// When true, a stage whose Init threw still gets Deinit.
        /// </summary>
        bool DeinitRequiredAfterInitFailed { get; }

        void Init(InitializationStageEventArgs args);

        void Deinit(DeinitializationStageEventArgs args);

        event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
