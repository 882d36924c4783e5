/*
 * Implements IInitializationStage by forwarding Init and Deinit to delegates chosen when the stage
 * is built. The constructor is private, so stages come only from the static Create and
 * CreateCritcal factories. These all pass through the private Create and differ only in the
 * IsCritical value they set. Overloads given one description use it as both the init and the
 * deinit description. Init and Deinit skip a null delegate.
 */
using System;
using System.ComponentModel;
using Ralranor.Infrastructure;

namespace Ralranor.Initialization
{
    public class DelegatingInitializationStage : IInitializationStage
    {
        /// <summary>
        /// This is set only by the private factory. Init does nothing if the factory was passed
        /// null, since no factory checks it.
        /// </summary>
        private A<InitializationStageEventArgs> InitAction { get; set; }

        private A<DeinitializationStageEventArgs> DeinitAction { get; set; }

        private DelegatingInitializationStage() { }

        private static DelegatingInitializationStage Create(
            string initDescription, A<InitializationStageEventArgs> initAction,
            string deinitDescription, A<DeinitializationStageEventArgs> deinitAction, bool isCritical)
        {
            return new DelegatingInitializationStage
            {
                InitDescription = initDescription,
                InitAction = initAction, 
                DeinitDescription = deinitDescription,
                DeinitAction = deinitAction, 
                IsCritical = isCritical
            };
        }

        /// <summary>
        /// The same description serves as DeinitDescription, and with no deinit action Deinit does
        /// nothing.
        /// </summary>
        public static DelegatingInitializationStage Create(string description, A<InitializationStageEventArgs> initAction)
        {
            return Create(description, initAction, description, null, false);
        }

        public static DelegatingInitializationStage Create(
            string description, A<InitializationStageEventArgs> initAction, 
            A<DeinitializationStageEventArgs> deinitAction)
        {
            return Create(description, initAction, description, deinitAction, false);
        }

        public static DelegatingInitializationStage Create(
            string initDescription, A<InitializationStageEventArgs> initAction, 
            string deinitDescription, A<DeinitializationStageEventArgs> deinitAction)
        {
            return Create(initDescription, initAction, deinitDescription, deinitAction, false);
        }

        public static DelegatingInitializationStage CreateCritcal(string description, A<InitializationStageEventArgs> initAction)
        {
            return Create(description, initAction, description, null, true);
        }

        public static DelegatingInitializationStage CreateCritcal(
            string description, A<InitializationStageEventArgs> initAction, 
            A<DeinitializationStageEventArgs> deinitAction)
        {
            return Create(description, initAction, description, deinitAction, true);
        }

        public static DelegatingInitializationStage CreateCritcal(
            string initDescription, A<InitializationStageEventArgs> initAction, 
            string deinitDescription, A<DeinitializationStageEventArgs> deinitAction)
        {
            return Create(initDescription, initAction, deinitDescription, deinitAction, true);
        }

        public string InitDescription { get; private set; }

        public string DeinitDescription { get; private set; }

        /// <summary>
        /// The setter is public, so the value chosen by the factory can be changed afterwards.
        /// </summary>
        public bool IsCritical { get;  set; }

        /// <summary>
        /// No factory sets this, so it stays false unless a caller assigns it.
        /// </summary>
        public bool DeinitRequiredAfterInitFailed { get; set; }

        public void Init(InitializationStageEventArgs args)
        {
            if (InitAction != null)
            {
                InitAction(args);
            }
        }

        public void Deinit(DeinitializationStageEventArgs args)
        {
            if (DeinitAction != null)
            {
                DeinitAction(args);
            }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
