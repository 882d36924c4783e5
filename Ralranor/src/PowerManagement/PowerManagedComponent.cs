/*
 * Binds a derived component to a power-off manager that the subclass supplies. BindPowerManagement
 * registers the component for power-off notification with MaximumShutdownTime and subscribes to
 * the manager's InactivityTimeReached and PowerOn events; ReleasePowerManagement undoes both. One
 * lock object serializes binding, release, the permit and suppress calls, and changes to the two
 * activation flags. Incoming events reach the abstract OnHandle methods only while their flag is
 * set, and a flag can be set only after a successful bind, while HandlePowerOff forwards to
 * OnHandlePowerOff with no flag check. Permit, suppress and activate calls return false until
 * BindPowerManagement has succeeded.
 */
using System;

namespace Ralranor.PowerManagement
{
    using Log;

    public abstract class PowerManagedComponent : IPowerOffNotification, IPowerManagedComponent
    
    {
        /// <summary>
        /// Guards bind, release, permit, suppress and flag changes; SyncObject exposes it so
        /// derived classes can run their own code under the same lock.
        /// </summary>
        private readonly object m_SyncObjectPower = new object();
        private ILogger m_Logger;
        private IPowerOffManager m_PowerOffManager;
        /// <summary>
        /// Set only at the end of a bind in which the manager was obtained, reported IsInit,
        /// accepted the registration and got both handlers attached; cleared again by release.
        /// </summary>
        private bool m_PowerManagerInit;
        /// <summary>
        /// Read by DoHandlePowerOn without taking the lock; set by ActivateHandlePowerOn and
        /// cleared by DeactivateHandlePowerOn and by release.
        /// </summary>
        private bool m_HandlePowerOnActive;
        private bool m_HandleInactivityTimeReachedActive;
        /// <summary>
        /// Defaults to 30 seconds and is read only in BindPowerManagement, so changing it
        /// afterwards does not alter an existing registration.
        /// </summary>
        private TimeSpan m_MaximumComponentShutdownTime = TimeSpan.FromSeconds(30);

        protected PowerManagedComponent(ILogger logger)
        {
            m_Logger = logger;
        }

        public TimeSpan MaximumShutdownTime
        {
            get => m_MaximumComponentShutdownTime; 
            set => m_MaximumComponentShutdownTime = value;
        }

        /// <summary>
        /// Falls back to a LogNull instance when the constructor received null, so the logging
        /// calls in this class need no null checks.
        /// </summary>
        protected ILogger Logger
        {
            get
            {
                if (m_Logger == null)
                {
                    m_Logger = new LogNull();
                }

                return m_Logger;
            }
        }

        protected object SyncObject => m_SyncObjectPower;

        /// <summary>
        /// Returns true at once if already bound: res stays true and nothing is registered again.
        /// Otherwise each step runs only if the previous one gave true: obtain the manager, check
        /// IsInit, register, subscribe. A false step or an exception leaves res false and triggers
        /// ReleasePowerManagement, which undoes whatever part had succeeded.
        /// </summary>
        public bool BindPowerManagement()
        {
            var res = true;

            lock (m_SyncObjectPower)
            {
                Logger.AddFormat(LogLevel.Debug, "Anmeldung am PowerManager", "PowerManagedComponent.BindPowerManagement");

                if (!m_PowerManagerInit)
                {
                    try
                    {
                        // The assignment keeps the returned manager in the field even when a later
                        // step fails, so the cleanup release can still reach it.
                        res = ((m_PowerOffManager = GetPowerOffManager()) != null);
                        res = res && m_PowerOffManager.IsInit;

                        if (res)
                        {
                            res = m_PowerOffManager.RegisterPowerOffNotification(this, MaximumShutdownTime);
                            if (!res)
                            {
                                Logger.AddFormat(LogLevel.Error, "Registrierung am PowerManager gescheitert", "PowerManagedComponent.BindPowerManagement");
                            }
                        }

                        // Subscribing only after registration succeeded means a rejected
                        // registration leaves no handlers attached.
                        if (res)
                        {
                            m_PowerOffManager.InactivityTimeReached += DoHandleInactivityTimeReached;
                            m_PowerOffManager.PowerOn += DoHandlePowerOn;
                        }
                    }
                    catch (Exception ex)
                    {
                        res = false;
                        Logger.AddFormat(LogLevel.Error, "Ausnahme bei der Anmeldung an den PowerManager: {0}", "PowerManagedComponent.BindPowerManagement", ex);
                    }

                    m_PowerManagerInit = res;

                    if (!res)
                    {
                        // Release is called while this thread still holds the lock; C# locks are
                        // reentrant for the owning thread, so this does not deadlock.
                        ReleasePowerManagement();
                    }
                }

                Logger.AddFormat(res ? LogLevel.Info : LogLevel.Error, "Anmeldung an den PowerManager {0}", "PowerManagedComponent.BindPowerManagement", res ? "erfolgreich beendet" : "gescheitert");
            }

            return res;
        }

        /// <summary>
        /// Only logs when no manager is held, so repeated calls do nothing further. Handlers are
        /// detached before deregistering, then both activation flags are cleared and the manager
        /// reference is dropped. If a step throws, the later steps are skipped and the exception is
        /// only logged.
        /// </summary>
        public void ReleasePowerManagement()
        {
            lock (m_SyncObjectPower)
            {
                try
                {
                    if (m_PowerOffManager != null)
                    {
                        Logger.AddFormat(LogLevel.Debug, "Abmeldung vom PowerManager", "PowerManagedComponent.ReleasePowerManagement");

                        m_PowerOffManager.InactivityTimeReached -= DoHandleInactivityTimeReached;
                        m_PowerOffManager.PowerOn -= DoHandlePowerOn;
                        m_PowerOffManager.DeregisterPowerOffNotification(this);
                        // These methods take the same lock again, which the owning thread is
                        // allowed to do.
                        DeactivateHandlePowerOn();
                        DeactivateHandleInactivityTimeReached();
                        m_PowerManagerInit = false;
                        m_PowerOffManager = null;
                    }
                    else
                    {
                        Logger.AddFormat(LogLevel.Debug, "PowerManager bereits deinitialisiert", "PowerManagedComponent.ReleasePowerManagement");
                    }
                }
                catch (Exception ex)
                {
                    Logger.AddFormat(LogLevel.Error, "Ausnahme bei der Abmeldung vom PowerManager: {0}", "PowerManagedComponent.ReleasePowerManagement", ex);
                }
            }
        }

        /// <summary>
        /// The short-circuit on m_PowerManagerInit keeps the manager from being called, and a null
        /// field from being dereferenced, before a successful bind; an exception from the manager
        /// becomes false.
        /// </summary>
        public bool PermitPowerOff()
        {
            bool res;

            lock (m_SyncObjectPower)
            {
                res = m_PowerManagerInit;
                try
                {
                    res = res && m_PowerOffManager.PermitPowerOff(true);
                }
                catch (Exception ex)
                {
                    res = false;
                    Logger.AddFormat(LogLevel.Error, "Ausnahme bei der Suspend-Freigabe: {0}", "PowerManagedComponent.PermitPowerOff", ex);
                }
            }

            return res;
        }

        public bool SuppressPowerOff()
        {
            bool res;

            lock (m_SyncObjectPower)
            {
                res = m_PowerManagerInit;
                try
                {
                    // Same manager call as in PermitPowerOff, but with false instead of true.
                    res = res && m_PowerOffManager.PermitPowerOff(false);
                }
                catch (Exception ex)
                {
                    res = false;
                    Logger.AddFormat(LogLevel.Error, "Ausnahme bei der Suspend-Sperrung: {0}", "PowerManagedComponent.SuppressPowerOff", ex);
                }
            }

            return res;
        }

        /// <summary>
        /// Leaves the flag unset and returns false when not bound, so events cannot be enabled
        /// before the handlers are attached.
        /// </summary>
        public bool ActivateHandlePowerOn()
        {
            bool res;

            lock (m_SyncObjectPower)
            {
                res = m_PowerManagerInit;
                if (res)
                {
                    m_HandlePowerOnActive = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Clears the flag whether or not the component is bound, so it returns true in every case.
        /// </summary>
        public bool DeactivateHandlePowerOn()
        {
            lock (m_SyncObjectPower)
            {
                m_HandlePowerOnActive = false;
            }

            return true;
        }

        public bool ActivateHandleInactivityTimeReached()
        {
            bool res;

            lock (m_SyncObjectPower)
            {
                res = m_PowerManagerInit;
                if (res)
                {
                    m_HandleInactivityTimeReachedActive = true;
                }
            }

            return res;
        }

        public bool DeactivateHandleInactivityTimeReached()
        {
            lock (m_SyncObjectPower)
            {
                m_HandleInactivityTimeReachedActive = false;
            }

            return true;
        }

        /// <summary>
        /// Exceptions from the override are logged here instead of propagating back into the
        /// manager that raised the event.
        /// </summary>
        private void DoHandlePowerOn(object sender, EventArgs args)
        {
            try
            {
                if (m_HandlePowerOnActive)
                {
                    OnHandlePowerOn();
                }
            }
            catch (Exception ex)
            {
                Logger.AddFormat(LogLevel.Error, "Ausnahme während der Behandlung des Einschaltens: {0}", "PowerManagedComponent.DoHandlePowerOn", ex);
            }
        }

        private void DoHandleInactivityTimeReached(object sender, EventArgs args)
        {
            try
            {
                if (m_HandleInactivityTimeReachedActive)
                {
                    OnHandleInactivityTimeReached();
                }
            }
            catch (Exception ex)
            {
                Logger.AddFormat(LogLevel.Error, "Ausnahme während der Behandlung des InactivityTimeReached: {0}", "PowerManagedComponent.DoHandleInactivityTimeReached", ex);
            }
        }

        /// <summary>
        /// Unlike the two event handlers, this does not catch exceptions from the override; they
        /// reach the caller.
        /// </summary>
        public void HandlePowerOff()
        {
            OnHandlePowerOff();
        }

        /// <summary>
        /// A null result makes BindPowerManagement fail without registering anything.
        /// </summary>
        protected abstract IPowerOffManager GetPowerOffManager();

        public abstract void OnHandlePowerOn();

        public abstract void OnHandlePowerOff();
        public abstract void OnHandleInactivityTimeReached();
    }
}
