/*
 * Wraps a native power manager service, reached as the stream device PMX0:, behind the
 * IPowerOffManager interface. Each public operation takes m_InstanceLock and checks that Init
 * succeeded. It then hands off to a private helper that opens the device, sends one
 * DeviceIoControl request whose input starts with an access-handle block, and closes the device
 * again. Init must run first: it waits for the device, opens two named global events, registers
 * the process to get the access handle, creates process-local events and starts a worker thread
 * that turns event signals into the PowerOn and InactivityTimeReached events. Deinit, also reached
 * through Dispose, undoes these steps, beginning with every registered power-off notification.
 */
using System;
using System.Collections;
using System.Threading;
using OpenNETCF.Diagnostics;
using Ralranor.Infrastructure;
using Ralranor.Log;
using Ralranor.Native;
using Ralranor.PowerManagement.Structs;
using Ralranor.Threading;

namespace Ralranor.PowerManagement
{
    /// <summary>
    /// Public calls report failure by returning false and logging, not by throwing. The state they
    /// share is m_AccessHandle, the list of notification providers and the event objects. Init
    /// creates all of these and Deinit releases them, so every other public method is meaningful
    /// only between a successful Init and the next Deinit.
    /// </summary>
    public sealed class PowerOffManagerNetCF : IPowerOffManager, IDisposable
    {
        #region constants

        // Der Timeoutwert für das Warten auf einen Service
        private static readonly TimeSpan SERVICE_WAIT_TIMEOUT = TimeSpan.FromSeconds(15);

        // Der Timeoutwert für das Starten und Beenden verwalteter Threads 
        // Das gilt für die internen Threads des PowerOffManager's und auch für die benutzerinitiierten Methodenaufrufe
        private static readonly TimeSpan THREAD_STARTING_STOPPING_TIMEOUT = TimeSpan.FromSeconds(4);

        // Die Dienste die angesprochen werden können

        private const string PowemanagerServiceName = @"PMX0:";
        
        // Die IOControlKodes des PowerManager-Dienstes
        private static int POWER_MANAGER_SERVICE_PMX = 0x00008000;
        /// <summary>
        /// Each request code comes from WinApi.CTL_CODE, given the device type, a function number,
        /// the buffering method and the access value. The two trailing arguments are const fields,
        /// so it does not matter that they are declared further down. The device type, however, is
        /// a static non-const field, and static initializers run in textual order. If it were moved
        /// below these lines, every code here would be computed while it is still zero.
        /// </summary>
        private static int IOCTL_PMX_ENABLE = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x802, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_DISABLE = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x803, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_SET_IDLE_TIMEOUT = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x804, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_RESET_IDLE_TIMEOUT = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x805, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x806, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_SET_CONFIGURATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x808, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_GET_CONFIGURATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x809, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_GET_PERMIT_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80A, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_SET_PERMIT_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80B, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_FORCE_PERMIT_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80C, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_REGISTER_POWER_OFF_NOTIFICATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80D, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_DEREGISTER_POWER_OFF_NOTIFICATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80E, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_REGISTER_APPLICATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x80F, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_DEREGISTER_APPLICATION = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x810, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_SET_DEVICELOCK_STATE = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x811, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_GET_DEVICELOCK_STATE = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x812, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_SET_PERMIT_AUTO_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x813, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_GET_PERMIT_AUTO_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x814, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCTL_PMX_FORCE_PERMIT_AUTO_POWER_OFF = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x815, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCLT_PMX_REGISTER_NOTIFICATIONEVENTS = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x816, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static int IOCLT_PMX_UNREGISTER_NOTIFICATIONEVENTS = WinApi.CTL_CODE(POWER_MANAGER_SERVICE_PMX, 0x817, METHOD_BUFFERED, FILE_ANY_ACCESS);
        
        /// <summary>
        /// These named events are opened, not created, in InternalInit, so they must already exist
        /// when Init runs; if either cannot be opened, Init fails. They are also the wait handles
        /// the worker falls back to when the process-local events are not available.
        /// </summary>
        private const string GLOBALSERVICE_INACTIVITY_EVENT_NAME = "POWER_WATCHER_EVENT_INACTIVITY";
        private const string GLOBALSERVICE_POWER_ON_EVENT_NAME = "POWER_WATCHER_EVENT_POWER_ON";
        /// <summary>
        /// Both values are zero and enter every request code through CTL_CODE; being const, they
        /// are usable by the static initializers above regardless of where they are declared.
        /// </summary>
        private const int FILE_ANY_ACCESS = 0;
        private const int METHOD_BUFFERED = 0;            
        #endregion

        #region fields 

        // Synchronisationsobjekte

        private readonly object m_InstanceLock = new object();
        /// <summary>
        /// Used only for m_ForbidPowerOffOnHandlePowerOn. The setter and OnPowerOn take it, so
        /// changing the flag does not wait for a public call that holds m_InstanceLock.
        /// </summary>
        private readonly object m_PowerOnLock = new object();

        // Die vom PowerManagerNetCF unterstützten Notifications
        private readonly ArrayList m_PowerOffNotificationProviderList;
        // Die Log-Implementierung
        private ILogger m_Logger;

        // Eigentumsrechte am Object
        private NativeEvent m_GlobalPowerOnEvent;
        /// <summary>
        /// Opened by name in InternalInit and closed and set to null in InternalDeinit, so it is
        /// null whenever the manager is not initialized.
        /// </summary>
        private NativeEvent m_GlobalInactivityEvent;
        /// <summary>
        /// Created by this process and handed to the service. InternalInit closes it and sets it
        /// back to null if the service refuses it, which makes EventWorkerThread wait on the global
        /// event instead.
        /// </summary>
        private NativeEvent m_ProcessinternalPowerOnEvent;
        private NativeEvent m_ProcessinternalInactivityEvent;
        /// <summary>
        /// Set only from the result of InternalInit and cleared by Deinit or a failing Init; read
        /// through IsInit while m_InstanceLock is held.
        /// </summary>
        private bool m_Init;
        private bool m_Disposed;
        /// <summary>
        /// Issued by the service in RegisterApplication and placed into every later request by
        /// CreateAccessHandleStruct; it stays zero until registration succeeds.
        /// </summary>
        private int m_AccessHandle;
        /// <summary>
        /// Created by StartEventWorker as the last step of InternalInit and reset to null by
        /// StopEventWorker once the stop request has been made.
        /// </summary>
        private EventWorkerThread m_EventWorkerThread;
        /// <summary>
        /// When true, OnPowerOn forbids power-off while the PowerOn handlers run and permits it
        /// again afterwards.
        /// </summary>
        private bool m_ForbidPowerOffOnHandlePowerOn;

        #endregion

        #region constructors/destructors

        public PowerOffManagerNetCF()
        {
            // One provider is kept per registered notification. DeregisterPowerOffNotification and
            // InternalDeinit then reach the instance that holds the data the service returned at
            // registration.
            m_PowerOffNotificationProviderList = new ArrayList();
        }

        #endregion


        #region properties

        public bool IsInit
        {
            get
            {
                bool result;
                // Monitor locks are reentrant, so the public methods that already hold
                // m_InstanceLock can read IsInit here without blocking themselves.
                lock (m_InstanceLock)
                {
                    result = m_Init;
                }
                return result;
            }
        }


        public bool ForbidPowerOffOnHandlePowerOn
        {
            get
            {
                return m_ForbidPowerOffOnHandlePowerOn; 
            }
            set
            {
                // The new value takes effect at the next power-on signal. OnPowerOn copies the
                // flag once under this lock before calling any handler.
                lock (m_PowerOnLock)
                {
                    m_ForbidPowerOffOnHandlePowerOn = value;
                }
            }
        }

        public ILogger Logger
        {
            get
            {
                // A null logger is replaced lazily with a LogNull instance, so readers never get
                // null. Assigning null later makes the next read create a fresh LogNull.
                if (m_Logger == null) m_Logger = new LogNull();
                return m_Logger;
            }
            set { m_Logger = value; }
        }
        #endregion
        
        #region IPowerOffManager Members

        /// <summary>
        /// A second call while initialized only logs a warning and returns true. If InternalInit
        /// returns false partway through, InternalDeinit releases whatever was acquired so far, for
        /// example global events already opened, before false is returned.
        /// </summary>
        public bool Init()
        {
            lock (m_InstanceLock)
            {
                Logger.AddFormat(LogLevel.Info, "Enter Init", "PowerOffManagerNetCF.Init");
                try
                {
                    // Falls bereits Initialisiert wurde darf nicht initialisiert werden
                    if (!IsInit)
                    {
                        // Intern initialisieren
                        m_Init = InternalInit();

                        // Deinitialisieren im Fehlerfall
                        if (!IsInit) InternalDeinit();
                    }
                    else Logger.AddFormat(LogLevel.Warning, "Der PowerOffManager ist bereits initialisiert", "PowerOffManagerNetCF.Init");
                }
                catch (Exception ex)
                {
                    // im Fehlerfall darf nicht initialisiert werden
                    m_Init = false;
                    // On an exception the flag is cleared without calling InternalDeinit, and the
                    // exception object itself, not just its message, goes to the log.
                    Logger.AddFormat(LogLevel.Error, "Unerwarteter Fehler: {0}", "PowerOffManagerNetCF.Init", ex);
                }
                Logger.AddFormat(IsInit ? LogLevel.Debug : LogLevel.Warning, "Leave Init - Status: {0}", "PowerOffManagerNetCF.Init", IsInit ? "true" : "false");
                // Returns the stored flag, so the result always matches what IsInit reports
                // afterwards.
                return m_Init;
            }
        }

        /// <summary>
        /// Calling it while not initialized only logs a warning, so Deinit and Dispose can run more
        /// than once without any effect beyond that log entry.
        /// </summary>
        public void Deinit()
        {
            lock (m_InstanceLock)
            {
                Logger.AddFormat(LogLevel.Info, "Enter Deinit", "PowerOffManagerNetCF.Deinit");
                try
                {
                    // Nur deinitialisieren, falls initialisiert wurde
                    if (IsInit)
                    {
                        // InternalDeinit runs while m_Init is still true. It deregisters each
                        // notification through DeregisterPowerOffNotification, which itself
                        // requires an initialized manager; clearing the flag first would make each
                        // of those deregistrations fail.
                        InternalDeinit();
                        m_Init = false;
                    }
                    else Logger.AddFormat(LogLevel.Warning, "Der PowerOffManager ist bereits deinitialisiert", "PowerOffManagerNetCF.Deinit");
                }
                catch (Exception ex)
                {
                    // im Fehlerfall darf nicht initialisiert werden
                    m_Init = false;
                    Logger.AddFormat(LogLevel.Error, "Unerwarteter Fehler: {0}", "PowerOffManagerNetCF.Deinit", ex);
                }
                Logger.AddFormat(LogLevel.Info, "Leave Deinit", "PowerOffManagerNetCF.Deinit");
            }
        }

        /// <summary>
        /// configuration stays null unless both the init check and the service query succeed,
        /// including the reply-size check inside InternalGetConfiguration.
        /// </summary>
        public bool Load(out PowerManagerConfiguration configuration)
        {
            // Default-Wert für das Ausgabeargument festlegen
            configuration = null;

            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter Load", "PowerOffManagerNetCF.Load");

                    // Test ob die Initialisierung durchlaufen wurde
                    result = EnsureInitialized();

                    // Versuche die Konfiguration des Powermanagers abzufragen
                    if (result)
                    {
                        // Konfiguration aus dem Powermanager abrufen
                        PowerManagerConfiguration powerManagerConfiguration;
                        // The query writes into a local first, so the out argument is only ever
                        // assigned a completely filled object.
                        result = InternalGetConfiguration(m_AccessHandle, out powerManagerConfiguration);

                        // Konfiguration im Ausgabeargument zurückgeben
                        if (result) configuration = powerManagerConfiguration;
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    // Only the exception message is logged here; the exception is not rethrown, so
                    // the caller sees just false.
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.Load", ex.Message);
                }
                // Die Austrittsausschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave Load - Status: {0}", "PowerOffManagerNetCF.Load", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Each step is chained with &amp;&amp;, so an uninitialized manager or a null
        /// configuration returns false without the device being opened.
        /// </summary>
        public bool Save(PowerManagerConfiguration configuration)
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter Save", "PowerOffManagerNetCF.Save");

                    // Test ob die Initialisierung durchlaufen wurde
                    result = EnsureInitialized();

                    // Prüfe ob das Konfigurationsobject vorhanden ist
                    result = result && configuration != null;

                    // Versuche die Konfiguration im Powermanager zu setzen
                    result = result && InternalSetConfiguration(m_AccessHandle, configuration);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.Save", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave Save - Status: {0}", "PowerOffManagerNetCF.Save", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// No range check is made here; the integer is passed to the service unchanged inside a
        /// TimeoutStruct.
        /// </summary>
        public bool SetIdleTimeout(int timeout)
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter SetIdleTimeout", "PowerOffManagerNetCF.SetIdleTimeout");
                    result = EnsureInitialized();
                    result = result && InternalSetIdleTimeout(m_AccessHandle, timeout);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.SetIdleTimeout", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave SetIdleTimeout - Status: {0}", "PowerOffManagerNetCF.SetIdleTimeout", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Sends only the access-handle block, with no further arguments.
        /// </summary>
        public bool ResetIdleTimeout()
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter ResetIdleTimeout", "PowerOffManagerNetCF.ResetIdleTimeout");
                    result = EnsureInitialized();
                    result = result && InternalResetIdleTimeout(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.SetIdleTimeout", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave ResetIdleTimeout - Status: {0}", "PowerOffManagerNetCF.ResetIdleTimeout", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Follows the shape shared by all wrappers: take the lock, check Init, send one request,
        /// and turn any exception into false plus a log entry.
        /// </summary>
        public bool Enable()
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter Enable", "PowerOffManagerNetCF.Enable");
                    result = EnsureInitialized();
                    result = result && InternalEnable(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.Enable", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave Enable - Status: {0}", "PowerOffManagerNetCF.Enable", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Same shape as Enable, differing only in the request code sent.
        /// </summary>
        public bool Disable()
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter Disable", "PowerOffManagerNetCF.Disable");
                    result = EnsureInitialized();
                    result = result && InternalDisable(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.Disable", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave Disable - Status: {0}", "PowerOffManagerNetCF.Disable", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// The flag travels in a PermitPowerOffStruct after the access-handle block. OnPowerOn also
        /// calls this method from the worker thread, where it has to take m_InstanceLock like any
        /// other caller.
        /// </summary>
        public bool PermitPowerOff(bool permit)
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter PermitPowerOff", "PowerOffManagerNetCF.PermitPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalPermitPowerOff(m_AccessHandle, permit);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.PermitPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave PermitPowerOff - Status: {0}", "PowerOffManagerNetCF.PermitPowerOff", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Sends only the access-handle block with the force request code; no flag is passed.
        /// </summary>
        public bool ForcePermitPowerOff()
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter ForcePermitPowerOff", "PowerOffManagerNetCF.ForcePermitPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalForcePermitPowerOff(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.ForcePermitPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave ForcePermitPowerOff - Status: {0}", "PowerOffManagerNetCF.ForcePermitPowerOff", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// permitted is false whenever the method returns false. It is preset before the lock, and
        /// InternalPermittedPowerOff assigns it only after a reply of the expected size.
        /// </summary>
        public bool PermittedPowerOff(out bool permitted)
        {
            permitted = false;
            
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter PermittedPowerOff", "PowerOffManagerNetCF.PermittedPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalPermittedPowerOff(m_AccessHandle, out permitted);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.PermittedPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave PermittedPowerOff - Status: {0}", "PowerOffManagerNetCF.PermittedPowerOff", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Unlike the other wrappers this returns nothing, so whether the service accepted the
        /// request shows only in the log.
        /// </summary>
        public void PowerOff()
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter PowerOff", "PowerOffManagerNetCF.PowerOff");
                    result = EnsureInitialized();
                    result = result && InternalPowerOff(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.PowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave PowerOff - Status: {0}", "PowerOffManagerNetCF.PowerOff", result ? "true" : "false");
            }
        }

        /// <summary>
        /// Steps run in order: init and null check, building a provider, duplicate check,
        /// registering with the service, then starting the provider's listener. If the listener
        /// fails to start, the provider is still added to the list first. The nested
        /// DeregisterPowerOffNotification call can then find it, undo the service registration,
        /// remove it and dispose it. The method still returns false in that case.
        /// </summary>
        public bool RegisterPowerOffNotification(IPowerOffNotification notification, TimeSpan handlePowerOffTime)
        {
            // Der Provider zu der übergebenen PowerOffNotification
            PowerOffNotificationProvider provider = null;

            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter RegisterPowerOffNotification", "PowerOffManagerNetCF.RegisterPowerOffNotification");

                    // Prüfen ob bereits initialisiert wurde
                    result = EnsureInitialized();

                    // Prüfen ob die zu registrierende Notification schon vorhanden ist
                    if (result)
                    {
                        // The duplicate test below runs Contains on a freshly built provider.
                        // Whether a second registration of the same notification is detected
                        // therefore depends on how PowerOffNotificationProvider defines equality.
                        result = notification != null;

                        // Erstelle einen Provider um die Notification im nativen Code zu verwenden
                        if (result) provider = new PowerOffNotificationProvider(notification);

                        // Prüfen ob die Notification bereits registriert wurde
                        result = result && !m_PowerOffNotificationProviderList.Contains(provider);
                    }

                    // Registrieren der PowerOffNotification im PowerManager-Dienst
                    if (result)
                    {
                        // Notification registrieren
                        result = InternalRegisterPowerOffNotification(m_AccessHandle, provider, handlePowerOffTime);
                        if (result) Logger.AddFormat(LogLevel.Debug, "Native EventName: {0}", "PowerOffManagerNetCF.RegisterPowerOffNotification", provider.PowerDownHandledNotificationEventName);
                        else Logger.AddFormat(LogLevel.Error, "Die Registrierung am Service ist gescheitert", "PowerOffManagerNetCF.RegisterPowerOffNotification");
                    }

                    // Starte den Notificationserver der auf PowerDownNotifications des PowerManager lauscht
                    if (result)
                    {
                        // Notificationserver starten
                        result = provider.StartPowerOffNotification();

                        // Die Notification in die Liste der registrierten Notifications eintragen
                        m_PowerOffNotificationProviderList.Add(provider);

                        // Notification wieder abmelden falls der NotificationServer nicht gestartet werden konnte
                        if (!result) DeregisterPowerOffNotification(provider.PowerOffNotification);
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown after the service registration, for example while
                    // starting the listener, ends here with false, and the nested deregistration
                    // is not attempted on this path.
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.RegisterPowerOffNotification", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave RegisterPowerOffNotification - Status: {0}", "PowerOffManagerNetCF.RegisterPowerOffNotification", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// A temporary provider is built only to find the stored one by IndexOf. The stored
        /// instance is used afterwards because it carries the NativeNotification the service
        /// returned at registration.
        /// </summary>
        public bool DeregisterPowerOffNotification(IPowerOffNotification notification)
        {
            // Der Provider zu der übergebenen PowerOffNotification
            PowerOffNotificationProvider provider = null;

            bool result;
            int index;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter DeregisterApplication", "PowerOffManagerNetCF.DeregisterPowerOffNotification");

                    // Prüfen ob bereits initialisiert wurde
                    result = EnsureInitialized();

                    // Prüfen ob die zu deregistrierende Notification existiert
                    if (result)
                    {
                        result = notification != null;

                        // Erstelle einen Provider um die Notification im nativen Code zu verwenden
                        if (result) provider = new PowerOffNotificationProvider(notification);
                    }

                    // Prüfen ob die Notification überhaupt registriert ist
                    if (result)
                    {
                        // Hole den Index in der Liste
                        result = ((index = m_PowerOffNotificationProviderList.IndexOf(provider)) != -1);
                        
                        // Wenn gefunden aktualisiere den Provider mit dem Eintrag aus der Liste
                        if (result) provider = (PowerOffNotificationProvider) m_PowerOffNotificationProviderList[index];
                    }

                    // Notification deregistrieren
                    result = result && InternalDeregisterPowerOffNotification(m_AccessHandle, provider);
                    // Stop, remove and dispose happen only after the service accepted the
                    // deregistration. If the service call fails, the provider stays in the list
                    // and keeps listening.
                    if (result)
                    {
                        provider.StopPowerOffNotification();
                        m_PowerOffNotificationProviderList.Remove(provider);
                        // Disposal comes after removal, so the list never holds a disposed
                        // provider.
                        provider.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.DeregisterPowerOffNotification", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave DeregisterPowerOffNotification - Status: {0}", "PowerOffManagerNetCF.DeregisterPowerOffNotification", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Only the Enabled change flag is set in the request, and bVisible is sent as false.
        /// </summary>
        public bool EnableDeviceLockScreen(bool enable)
        {
            bool result;
            
            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter EnableDeviceLockScreen", "PowerOffManagerNetCF.EnableDeviceLockScreen");
                    result = EnsureInitialized();
                    result = result && InternalEnableLockScreen(m_AccessHandle, enable);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.EnableDeviceLockScreen", ex.Message);
                }
                // Die Austrittsausschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave EnableDeviceLockScreen - Status: {0}", "PowerOffManagerNetCF.EnableDeviceLockScreen", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Uses the same lock-state query as DeviceLockScreenVisible but returns its bEnabled
        /// field; enabled stays false on any failure.
        /// </summary>
        public bool DeviceLockScreenEnabled(out bool enabled)
        {
            enabled = false;

            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter DeviceLockScreenEnabled", "PowerOffManagerNetCF.DeviceLockScreenEnabled");
                    result = EnsureInitialized();
                    result = result && InternalLockScreenEnabled(m_AccessHandle, out enabled);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.DeviceLockScreenEnabled", ex.Message);
                }
                // Die Austrittsausschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave DeviceLockScreenEnabled - Status: {0}", "PowerOffManagerNetCF.DeviceLockScreenEnabled", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Selects the Visible change flag and sends bEnabled as false, the mirror image of
        /// EnableDeviceLockScreen.
        /// </summary>
        public bool SetDeviceLockScreenVisible(bool visible)
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter SetDeviceLockScreenVisible", "PowerOffManagerNetCF.SetDeviceLockScreenVisible");
                    result = EnsureInitialized();
                    result = result && InternalSetLockScreenVisible(m_AccessHandle, visible);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.SetDeviceLockScreenVisible", ex.Message);
                }
                // Die Austrittsausschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave SetDeviceLockVisible - Status: {0}", "PowerOffManagerNetCF.SetDeviceLockScreenVisible", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Uses the same query as DeviceLockScreenEnabled and returns bVisible; visible stays false
        /// on any failure.
        /// </summary>
        public bool DeviceLockScreenVisible(out bool visible)
        {
            visible = false;

            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter DeviceLockScreenVisible", "PowerOffManagerNetCF.DeviceLockScreenVisible");
                    result = EnsureInitialized();
                    result = result && InternalLockScreenVisible(m_AccessHandle, out visible);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.DeviceLockScreenVisible", ex.Message);
                }
                // Die Austrittsausschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave DeviceLockScreenEnabled - Status: {0}", "PowerOffManagerNetCF.DeviceLockScreenVisible", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// enable is sent as the bPermit field of a PermitAutoPowerOffStruct after the
        /// access-handle block.
        /// </summary>
        public bool PermitAutoPowerOff(bool enable)
        {
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter PermitAutoPowerOff", "PowerOffManagerNetCF.PermitAutoPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalPermitAutoPowerOff(m_AccessHandle, enable);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.PermitAutoPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave PermitAutoPowerOff - Status: {0}", "PowerOffManagerNetCF.PermitAutoPowerOff", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// enabled is preset to false and overwritten only after a reply of exactly the expected
        /// size.
        /// </summary>
        public bool PermittedAutoPowerOff(out bool enabled)
        {
            enabled = false;
            bool result;

            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter PermittedAutoPowerOff", "PowerOffManagerNetCF.PermittedAutoPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalPermittedAutoPowerOff(m_AccessHandle, out enabled);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.PermittedAutoPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave PermittedAutoPowerOff - Status: {0}", "PowerOffManagerNetCF.PermittedAutoPowerOff", result ? "true" : "false");
                return result;
            }
        }

        /// <summary>
        /// Sends only the access-handle block with the force-auto request code.
        /// </summary>
        public bool ForcePermitAutoPowerOff()
        {
            bool result;
            lock (m_InstanceLock)
            {
                try
                {
                    // Die Eintrittsausschrift
                    Logger.AddFormat(LogLevel.Info, "Enter ForcePermitAutoPowerOff", "PowerOffManagerNetCF.ForcePermitAutoPowerOff");
                    result = EnsureInitialized();
                    result = result && InternalForcePermitAutoPowerOff(m_AccessHandle);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die unerwartete Ausnahme <{0}> wurde ausgelöst", "PowerOffManagerNetCF.ForcePermitAutoPowerOff", ex.Message);
                }
                // Die AustrittsAusschrift
                Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave ForcePermitAutoPowerOff - Status: {0}", "PowerOffManagerNetCF.ForcePermitAutoPowerOff", result ? "true" : "false");
                return result;
            }
        }

        #endregion

        #region events

        // Empfängt die Benachrichtigung der Gerätesystemsteuerung über Inaktivität
        public event InactivityTimeReachedEventHandler InactivityTimeReached;

        // Empfängt die Einschaltbenachrichtigung der Gerätesystemsteuerung
        public event PowerOnEventHandler PowerOn;        
        #endregion

        #region support methods

        /// <summary>
        /// Logging here means that every wrapper called before Init leaves an error entry in the
        /// log while still returning false rather than throwing.
        /// </summary>
        private bool EnsureInitialized()
        {
            bool result = IsInit;
            if (!result) Logger.AddFormat(LogLevel.Error, "Der PowerOffManager ist noch nicht initialisiert", "PowerOffManagerNetCF.EnsureInitialized");
            return result;
        }       

        /// <summary>
        /// A fresh handle is opened for each request and closed by its caller, so no device handle
        /// is held between calls; only the access handle persists.
        /// </summary>
        private static bool OpenPowerManagerService(out IntPtr serviceHandle)
        {
            serviceHandle = IntPtr.Zero;

            // Nicht mit dem Neuladen des Treibers verwechseln!! -> ActiveService("UID:...")
            int intPtr = WinApi.CreateFile(PowemanagerServiceName, WinApi.DesiredAccess.NONE, WinApi.ShareModes.NONE, IntPtr.Zero, WinApi.CreationDisposition.OPEN_EXISTING, 0, 0);
            // Both -1 and 0 from CreateFile count as failure. serviceHandle then stays
            // IntPtr.Zero, which ClosePowerManagerService ignores.
            bool result = intPtr != -1 && intPtr != 0;
            if (result) serviceHandle = new IntPtr(intPtr);
            return result;
        }        

        private static void ClosePowerManagerService(ref IntPtr serviceHandle)
        {
            // Setting the handle back to zero after closing makes a second call for the same
            // variable do nothing.
            if (serviceHandle == IntPtr.Zero) return;
            WinApi.CloseHandle(serviceHandle);
            serviceHandle = IntPtr.Zero;
        }

        // Wartet bis der Powermanager verfügbar ist
        private static bool WaitForActiveService(TimeSpan timeout)
        {
            bool result = false;
            // Polls the device every 150 ms until it opens or the deadline passes. With the 15
            // second timeout that is on the order of 100 attempts. A zero or negative timeout
            // makes the loop condition false at once, so false is returned without any attempt.
            DateTime endTime = DateTime.Now.Add(timeout);
            while (!result && (endTime - DateTime.Now) > TimeSpan.Zero)
            {
                IntPtr intPtr;
                // The test handle is closed at once; each later request opens its own handle.
                if (OpenPowerManagerService(out intPtr))
                {
                    result = true;
                    ClosePowerManagerService(ref intPtr);
                }
                else Thread.Sleep(150);
            }
            return result;
        }

        // Versucht beim Powermanager-Service zu registrieren und gibt bei Erfolg ein Accesshandle an die
        // Bibliothek zurück
        private bool RegisterApplication(out int accessHandle)
        {
            // The input block carries access handle 0 because none exists yet; the reply block
            // from the service supplies the assigned handle.
            accessHandle = 0;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inBuffer = CreateAccessHandleStruct(accessHandle);
                    AccessHandleStruct outBuffer = new AccessHandleStruct();
                    int dwBytes = 0;
                    // Input and output both use AccessHandleStruct.StructSize bytes; dwBytes
                    // receives the length the service actually wrote.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_REGISTER_APPLICATION, inBuffer.Buffer, AccessHandleStruct.StructSize, outBuffer.Buffer, AccessHandleStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        // A successful call whose reply has a different size still counts as
                        // failure, so accessHandle stays 0 and Init fails.
                        result = dwBytes == AccessHandleStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.RegisterApplication");
                    }
                    if (result) accessHandle = outBuffer.dwAccessHandle;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// Static because it needs no logger; it passes no output buffer and takes success only
        /// from the DeviceIoControl return value.
        /// </summary>
        private static bool DeregisterApplication(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inBuffer = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_DEREGISTER_APPLICATION, inBuffer.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// The input is the access-handle block followed directly by the notification block, and
        /// the length passed is the sum of both struct sizes. The reply replaces
        /// provider.NativeNotification only when its size matches exactly.
        /// </summary>
        private bool InternalRegisterPowerOffNotification(int accessHandle, PowerOffNotificationProvider provider, TimeSpan handlePowerOffTime)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PowerOffNotificationStruct notification = provider.NativeNotification;
                    notification.dwSize = PowerOffNotificationStruct.StructSize;
                    notification.dwProcessId = Process.GetCurrentProcessID();
                    // The time is converted to milliseconds and truncated toward zero by the int
                    // cast: 2.5 s gives 2500 and 1.9 ms gives 1.
                    notification.dwTimeout = (int) handlePowerOffTime.TotalMilliseconds;
                    PowerOffNotificationStruct outBuffer = new PowerOffNotificationStruct();
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_REGISTER_POWER_OFF_NOTIFICATION, ArrayEx.Concat(inAccessHandleStruct.Buffer, notification.Buffer), AccessHandleStruct.StructSize + PowerOffNotificationStruct.StructSize, outBuffer.Buffer, PowerOffNotificationStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        // A reply of any other length leaves provider.NativeNotification unchanged
                        // and makes the registration count as failed.
                        result = dwBytes == PowerOffNotificationStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalRegisterPowerOffNotification");
                    }
                    if (result) provider.NativeNotification = outBuffer;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalDeregisterPowerOffNotification(int accessHandle, PowerOffNotificationProvider provider)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    // The notification data stored at registration is sent back, with its size and
                    // process id set again before the block is serialized.
                    PowerOffNotificationStruct notification = provider.NativeNotification;
                    notification.dwSize = PowerOffNotificationStruct.StructSize;
                    notification.dwProcessId = Process.GetCurrentProcessID();
                    int dwBytes = 0;
                    // Nothing is read back; the request length is again the sum of the two struct
                    // sizes.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_DEREGISTER_POWER_OFF_NOTIFICATION, ArrayEx.Concat(inAccessHandleStruct.Buffer, notification.Buffer), AccessHandleStruct.StructSize + PowerOffNotificationStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// bPermit travels after the access-handle block, in the same concatenated layout the other
        /// setters use.
        /// </summary>
        private static bool InternalPermitPowerOff(int accessHandle, bool permit)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PermitPowerOffStruct permitPowerOffStruct = new PermitPowerOffStruct();
                    permitPowerOffStruct.dwSize = PermitPowerOffStruct.StructSize;
                    permitPowerOffStruct.bPermit = permit;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_PERMIT_POWER_OFF, ArrayEx.Concat(inAccessHandleStruct.Buffer, permitPowerOffStruct.Buffer), AccessHandleStruct.StructSize + PermitPowerOffStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private bool InternalPermittedPowerOff(int accessHandle, out bool permitted)
        {
            permitted = false;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PermitPowerOffStruct outBuffer = new PermitPowerOffStruct();
                    // dwSize is set in the output block before the call, and the reply must have
                    // exactly PermitPowerOffStruct.StructSize bytes to count.
                    outBuffer.dwSize = PermitPowerOffStruct.StructSize;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_GET_PERMIT_POWER_OFF, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, outBuffer.Buffer, PermitPowerOffStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        result = dwBytes == PermitPowerOffStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalPermittedPowerOff");
                    }
                    if (result) permitted = outBuffer.bPermit;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends only the access-handle block; the request code is what tells this call apart from
        /// Enable, Disable and PowerOff.
        /// </summary>
        private static bool InternalForcePermitPowerOff(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_FORCE_PERMIT_POWER_OFF, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// Like InternalEnable, sends just the access-handle block and reads no output.
        /// </summary>
        private static bool InternalPowerOff(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_POWER_OFF, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// timeout is copied into the TimeoutStruct without conversion or validation.
        /// </summary>
        private static bool InternalSetIdleTimeout(int accessHandle, int timeout)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    TimeoutStruct timeoutStruct = new TimeoutStruct();
                    timeoutStruct.dwSize = TimeoutStruct.StructSize;
                    timeoutStruct.dwTimeout = timeout;
                    int dwBytes = 0;
                    // Input length is AccessHandleStruct.StructSize plus TimeoutStruct.StructSize,
                    // matching the concatenated buffer; dwBytes is not examined because no output
                    // is requested.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_IDLE_TIMEOUT, ArrayEx.Concat(inAccessHandleStruct.Buffer, timeoutStruct.Buffer), AccessHandleStruct.StructSize + TimeoutStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalResetIdleTimeout(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_RESET_IDLE_TIMEOUT, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// A configuration object is built only after a reply of exactly
        /// PowerManagerConfigurationStruct.StructSize bytes, so a short reply yields false and a
        /// null configuration.
        /// </summary>
        private bool InternalGetConfiguration(int accessHandle, out PowerManagerConfiguration configuration)
        {
            configuration = null;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PowerManagerConfigurationStruct outAccessHandleStruct = new PowerManagerConfigurationStruct();
                    // The output block's size field is filled in before the query, as in the other
                    // read requests.
                    outAccessHandleStruct.dwSize = PowerManagerConfigurationStruct.StructSize;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_GET_CONFIGURATION, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, outAccessHandleStruct.Buffer, PowerManagerConfigurationStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        result = dwBytes == PowerManagerConfigurationStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalGetConfiguration");
                    }
                    if (result)
                    {
                        configuration = new PowerManagerConfiguration();
                        // SetConfiguration fills the managed object from the native reply block.
                        configuration.SetConfiguration(outAccessHandleStruct);
                    }
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// The struct produced by GetConfiguration has its dwSize overwritten before sending, so
        /// the request always states the size this code expects regardless of what the
        /// configuration object held.
        /// </summary>
        private static bool InternalSetConfiguration(int accessHandle, PowerManagerConfiguration configuration)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PowerManagerConfigurationStruct inConfiguration = configuration.GetConfiguration();
                    inConfiguration.dwSize = PowerManagerConfigurationStruct.StructSize;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_CONFIGURATION, ArrayEx.Concat(inAccessHandleStruct.Buffer, inConfiguration.Buffer), AccessHandleStruct.StructSize + PowerManagerConfigurationStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalEnable(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_ENABLE, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalDisable(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_DISABLE, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// enChangeState names the property being changed; here only Enabled, with bVisible sent as
        /// false.
        /// </summary>
        private static bool InternalEnableLockScreen(int accessHandle, bool enable)
        {
            bool result;
            IntPtr serviceHandle;
            result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    DeviceLockStateStruct inBuffer = new DeviceLockStateStruct();
                    inBuffer.dwSize = DeviceLockStateStruct.StructSize;
                    inBuffer.enChangeState = DEVICELOCK_PROPERTY_CHANGE_FLAG.DEVICELOCK_PROPERTY_CHANGE_FLAG_Enabled;
                    inBuffer.bEnabled = enable;
                    inBuffer.bVisible = false;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_DEVICELOCK_STATE, ArrayEx.Concat(inAccessHandleStruct.Buffer, inBuffer.Buffer), AccessHandleStruct.StructSize + DeviceLockStateStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// Both lock-state reads preset the output block's flags to false before the query, and
        /// enabled is assigned only after a reply of the expected size.
        /// </summary>
        private bool InternalLockScreenEnabled(int accessHandle, out bool enabled)
        {
            enabled = false;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inBuffer = CreateAccessHandleStruct(accessHandle);
                    DeviceLockStateStruct outBuffer = new DeviceLockStateStruct();
                    outBuffer.dwSize = DeviceLockStateStruct.StructSize;
                    outBuffer.bEnabled = false;
                    outBuffer.bVisible = false;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_GET_DEVICELOCK_STATE, inBuffer.Buffer, AccessHandleStruct.StructSize, outBuffer.Buffer, DeviceLockStateStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        result = dwBytes == DeviceLockStateStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalLockScreenEnabled");
                    }
                    if (result) enabled = outBuffer.bEnabled;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalSetLockScreenVisible(int accessHandle, bool visible)
        {
            bool result;
            IntPtr serviceHandle;
            result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    DeviceLockStateStruct inBuffer = new DeviceLockStateStruct();
                    inBuffer.dwSize = DeviceLockStateStruct.StructSize;
                    // Selects the Visible flag, the counterpart of the Enabled flag in
                    // InternalEnableLockScreen.
                    inBuffer.enChangeState = DEVICELOCK_PROPERTY_CHANGE_FLAG.DEVICELOCK_PROPERTY_CHANGE_FLAG_Visible;
                    inBuffer.bEnabled = false;
                    inBuffer.bVisible = visible;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_DEVICELOCK_STATE, ArrayEx.Concat(inAccessHandleStruct.Buffer, inBuffer.Buffer), AccessHandleStruct.StructSize + DeviceLockStateStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private bool InternalLockScreenVisible(int accessHandle, out bool visible)
        {
            visible = false;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inBuffer = CreateAccessHandleStruct(accessHandle);
                    DeviceLockStateStruct outBuffer = new DeviceLockStateStruct();
                    outBuffer.dwSize = DeviceLockStateStruct.StructSize;
                    outBuffer.bEnabled = false;
                    outBuffer.bVisible = false;
                    int dwBytes = 0;
                    // Same GET request as InternalLockScreenEnabled; only the field read from the
                    // reply differs.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_GET_DEVICELOCK_STATE, inBuffer.Buffer, AccessHandleStruct.StructSize, outBuffer.Buffer, DeviceLockStateStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        result = dwBytes == DeviceLockStateStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalLockScreenVisible");
                    }
                    if (result) visible = outBuffer.bVisible;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalPermitAutoPowerOff(int accessHandle, bool permit)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    PermitAutoPowerOffStruct inBuffer = new PermitAutoPowerOffStruct();
                    inBuffer.dwSize = PermitAutoPowerOffStruct.StructSize;
                    inBuffer.bPermit = permit;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_SET_PERMIT_AUTO_POWER_OFF, ArrayEx.Concat(inAccessHandleStruct.Buffer, inBuffer.Buffer), AccessHandleStruct.StructSize + PermitAutoPowerOffStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private bool InternalPermittedAutoPowerOff(int accessHandle, out bool permitted)
        {
            permitted = false;
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inBuffer = CreateAccessHandleStruct(accessHandle);
                    PermitAutoPowerOffStruct outBuffer = new PermitAutoPowerOffStruct();
                    outBuffer.dwSize = PermitAutoPowerOffStruct.StructSize;
                    outBuffer.bPermit = false;
                    int dwBytes = 0;
                    // The input is only the access-handle block, and the reply must be exactly
                    // PermitAutoPowerOffStruct.StructSize bytes.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_GET_PERMIT_AUTO_POWER_OFF, inBuffer.Buffer, AccessHandleStruct.StructSize, outBuffer.Buffer, PermitAutoPowerOffStruct.StructSize, ref dwBytes, IntPtr.Zero) != 0;
                    if (result)
                    {
                        result = dwBytes == PermitAutoPowerOffStruct.StructSize;
                        if (!result) Logger.AddFormat(LogLevel.Error, "Unerwartete Größe vom Ausgabe-Buffer", "PowerOffManagerNetCF.InternalPermittedAutoPowerOff");
                    }
                    if (result) permitted = outBuffer.bPermit;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool InternalForcePermitAutoPowerOff(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCTL_PMX_FORCE_PERMIT_AUTO_POWER_OFF, inAccessHandleStruct.Buffer, AccessHandleStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// A null event is sent with its Used flag false and a zero handle, so either event can be
        /// left out independently of the other.
        /// </summary>
        private static bool RegisterProcessinternalNotificationEvents(int accessHandle, NativeEvent powerOnEvent, NativeEvent userInactivityEvent)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    NotificationEventsStruct notificationEventsStruct = new NotificationEventsStruct();
                    notificationEventsStruct.dwSize = NotificationEventsStruct.StructSize;
                    notificationEventsStruct.bPowenOnEventUsed = powerOnEvent != null;
                    notificationEventsStruct.hPowerOnEvent = (powerOnEvent != null) ? powerOnEvent.Handle : IntPtr.Zero;
                    notificationEventsStruct.bUserInactivityEventUsed = userInactivityEvent != null;
                    notificationEventsStruct.hUserInactivityEvent = (userInactivityEvent != null) ? userInactivityEvent.Handle : IntPtr.Zero;
                    int dwBytes = 0;
                    // The event handles are sent by value inside the struct after the
                    // access-handle block; the events stay owned and later closed by this class.
                    result = WinApi.DeviceIoControl(serviceHandle, IOCLT_PMX_REGISTER_NOTIFICATIONEVENTS, ArrayEx.Concat(inAccessHandleStruct.Buffer, notificationEventsStruct.Buffer), AccessHandleStruct.StructSize + NotificationEventsStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        private static bool DeregisterProcessinternalNotificationEvents(int accessHandle)
        {
            IntPtr serviceHandle;
            bool result = OpenPowerManagerService(out serviceHandle);
            if (result)
            {
                try
                {
                    AccessHandleStruct inAccessHandleStruct = CreateAccessHandleStruct(accessHandle);
                    NotificationEventsStruct notificationEventsStruct = new NotificationEventsStruct();
                    notificationEventsStruct.dwSize = NotificationEventsStruct.StructSize;
                    // Deregistration marks both events as used with zero handles and uses the
                    // unregister request code.
                    notificationEventsStruct.bPowenOnEventUsed = true;
                    notificationEventsStruct.hPowerOnEvent = IntPtr.Zero;
                    notificationEventsStruct.bUserInactivityEventUsed = true;
                    notificationEventsStruct.hUserInactivityEvent = IntPtr.Zero;
                    int dwBytes = 0;
                    result = WinApi.DeviceIoControl(serviceHandle, IOCLT_PMX_UNREGISTER_NOTIFICATIONEVENTS, ArrayEx.Concat(inAccessHandleStruct.Buffer, notificationEventsStruct.Buffer), AccessHandleStruct.StructSize + NotificationEventsStruct.StructSize, null, 0, ref dwBytes, IntPtr.Zero) != 0;
                }
                finally
                {
                    ClosePowerManagerService(ref serviceHandle);
                }
            }
            return result;
        }

        /// <summary>
        /// Every request begins with this block: its size, the access handle and the current
        /// process id, which is read again on each call.
        /// </summary>
        private static AccessHandleStruct CreateAccessHandleStruct(int accessHandle)
        {
            return new AccessHandleStruct()
            {
                dwSize = AccessHandleStruct.StructSize,
                dwAccessHandle = accessHandle,
                dwProcessId = Process.GetCurrentProcessID()
            };
        }
        #endregion

        #region control methods

        // Initialisiert den PowerOffManagerNetCF indem er sich beim PowerManager-Dienst registriert
        private bool InternalInit()
        {
            // Steps run in order, and once result is false each later step is skipped: wait for
            // the device, open the global events, register the application, create and register
            // process-local events, start the worker.
            bool result;

            // Warten bis der Powermanager-Dienst zur Verfügung steht
            result = WaitForActiveService(SERVICE_WAIT_TIMEOUT);
            if (!result) Logger.AddFormat(LogLevel.Error, "Der benötigte Service konnte nicht in einer Zeitspanne {0} s von angesprochen werden", "PowerOffManagerNetCF.InternalInit", SERVICE_WAIT_TIMEOUT.TotalSeconds);

            if (result)
            {
                // Abfragen der globalen Dienst-Events zur Power-Down-Erkennung
                try
                {
                    // Opening a named event can throw. Any exception leaves result false, and Init
                    // then calls InternalDeinit, which closes whichever event was already opened.
                    m_GlobalInactivityEvent = new NativeEvent(GLOBALSERVICE_INACTIVITY_EVENT_NAME, WinApi.DesiredAccess.EVENT_ALL_ACCESS);
                    m_GlobalPowerOnEvent = new NativeEvent(GLOBALSERVICE_POWER_ON_EVENT_NAME, WinApi.DesiredAccess.EVENT_ALL_ACCESS);
                }
                catch
                {
                    result = false;
                    Logger.AddFormat(LogLevel.Error, "Die Abfrage der benötigten Service-Events ist gescheitert", "PowerOffManagerNetCF.InternalInit");
                }
            }

            int accessHandle;
            if (result)
            {
                // Registrieren im Powermanager-Dienst
                result = RegisterApplication(out accessHandle);
                
                // The access handle is stored before the event registration below, because that
                // request sends it.
                if (result) m_AccessHandle = accessHandle;
                else Logger.AddFormat(LogLevel.Error, "Die Registrierung am Service ist gescheitert", "PowerOffManagerNetCF.InternalInit");
            }

            if (result)
            {
                // Erzeugen der prozesslokalen EventObjekte
                m_ProcessinternalPowerOnEvent = new NativeEvent(true, false);
                m_ProcessinternalInactivityEvent = new NativeEvent(true, false);

                // Anmelden im Service
                if (!RegisterProcessinternalNotificationEvents(m_AccessHandle, m_ProcessinternalPowerOnEvent, m_ProcessinternalInactivityEvent))
                {
                    // Events deinitialisieren
                    Logger.AddFormat(LogLevel.Warning, "Die Abfrage der prozessweiten Service-Events ist gescheitert", "PowerOffManagerNetCF.InternalInit");
                    // Failure to register the process-local events does not fail Init. They are
                    // closed and set to null, the worker then waits on the global events instead,
                    // and result stays true.
                    m_ProcessinternalPowerOnEvent.Close();
                    m_ProcessinternalPowerOnEvent = null;
                    m_ProcessinternalInactivityEvent.Close();
                    m_ProcessinternalInactivityEvent = null;
                }
            }

            // Starten des Verwaltungsthread für die Benachrichtigungen
            result = result && StartEventWorker();

            // The worker is started only after the event fields are final, because its constructor
            // chooses its wait handles from them once.
            return result;
        }

        // Deinitialisiert den PowerOffManagerNetCF und meldet ihn beim PowerManager-Dienst ab
        private void InternalDeinit()
        {
            // PowerOffNotifications de-registrieren
            // Wichtig, da sonst der Notification-Server auch nach dem Deinitialisieren noch versucht einen PowerDown zu erkennen        
            PowerOffNotificationProvider[] powerOffNotificationProviderList = (PowerOffNotificationProvider[]) m_PowerOffNotificationProviderList.ToArray(typeof(PowerOffNotificationProvider));
            // The providers are copied to an array first because DeregisterPowerOffNotification
            // removes entries from the list while this loop runs. Clear then drops any entry whose
            // deregistration failed, without disposing it.
            foreach (PowerOffNotificationProvider provider in powerOffNotificationProviderList)
            {
                if (!DeregisterPowerOffNotification(provider.PowerOffNotification))
                {
                    Logger.AddFormat(LogLevel.Error, "Die Abmeldung der PowerOffNotification {0} ist gescheitert", "PowerOffManagerNetCF.Deinit", provider.PowerOffNotification.ToString());
                }
            }
            m_PowerOffNotificationProviderList.Clear();

            // Stoppen des EventWorkerThreads
            StopEventWorker();

            // Prozesslokale EventObjekte im Dienst abmelden
            if (m_ProcessinternalPowerOnEvent != null || m_ProcessinternalInactivityEvent != null)
            {
                // Abmelden im Dienst
                DeregisterProcessinternalNotificationEvents(m_AccessHandle);
            }

            // Abmelden am PowerManager-Dienst
            DeregisterApplication(m_AccessHandle);

            // Vom Service zugesprochene Resourcen freigeben
            if (m_GlobalPowerOnEvent != null)
            {
                // Events are closed only after the worker stop was requested and the
                // deregistration requests were sent to the service earlier in this method.
                m_GlobalPowerOnEvent.Close();
                m_GlobalPowerOnEvent = null;
            }
            if (m_ProcessinternalPowerOnEvent != null)
            {
                m_ProcessinternalPowerOnEvent.Close();
                m_ProcessinternalPowerOnEvent = null;
            }
            if (m_GlobalInactivityEvent != null)
            {
                m_GlobalInactivityEvent.Close();
                m_GlobalInactivityEvent = null;
            }
            if (m_ProcessinternalInactivityEvent != null)
            {
                m_ProcessinternalInactivityEvent.Close();
                m_ProcessinternalInactivityEvent = null;
            }
        }

        #endregion

        #region event worker thread

        /// <summary>
        /// Runs on its own thread via ThreadBase and raises the manager's events through its
        /// private entry points. It reads the manager's event fields once in the constructor, so
        /// later changes to those fields do not affect a running worker.
        /// </summary>
        private class EventWorkerThread : ThreadBase
        {
            private readonly PowerOffManagerNetCF m_PowerOffManagerNetCF;
            private readonly NativeEvent m_PowerOnEvent;
            private readonly NativeEvent m_InactivityEvent;

            public EventWorkerThread(PowerOffManagerNetCF poweroffManager)
            {
                Ensure.ArgumentNotNull(poweroffManager, "poweroffManager");
                m_PowerOffManagerNetCF = poweroffManager;
                // Initialisieren der Events, bevorzugung der prozesslokale Events
                m_PowerOnEvent = (m_PowerOffManagerNetCF.m_ProcessinternalPowerOnEvent != null) ?
                                  m_PowerOffManagerNetCF.m_ProcessinternalPowerOnEvent : m_PowerOffManagerNetCF.m_GlobalPowerOnEvent;

                // Process-local events are preferred; a global event is used only when
                // InternalInit set the matching process-local field to null.
                m_InactivityEvent = (m_PowerOffManagerNetCF.m_ProcessinternalInactivityEvent != null) ?
                                     m_PowerOffManagerNetCF.m_ProcessinternalInactivityEvent : m_PowerOffManagerNetCF.m_GlobalInactivityEvent;
            }

            protected override string ThreadName
            {
                get { return "PowerOffManagerNetCF+EventWorkerThread"; }
            }

            /// <summary>
            /// Any exception is logged and ends the loop and the thread. No further PowerOn or
            /// InactivityTimeReached events are raised after that until a new worker is started by
            /// another Init.
            /// </summary>
            protected override void ThreadMethod()
            {
                try
                {
                    int index;
                    // The wait list holds the power on and inactivity events chosen in the
                    // constructor, so the events waited on are the ones reset below. Index 0 means
                    // power on and index 1 means inactivity, and the switch below depends on this
                    // order. The loop ends when CheckState returns false, which lets
                    // StopEventWorker end the thread despite the infinite timeout.
                    while (CheckState(TimeSpan.MaxValue, new[] { m_PowerOnEvent, m_InactivityEvent }, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                // Dieser Case wird ausgeführt wenn das Einschaltenevent kommt, der Event wird auf nicht signalisiert zurückgesetzt
                                m_PowerOnEvent.Reset();
                                // The reset happens before the handlers run, so a new signal that
                                // arrives during the handlers stays set and is picked up on the
                                // next pass.
                                m_PowerOffManagerNetCF.OnPowerOn(new EventArgs());
                                break;
                            case 1:
                                // Dieser Case wird ausgeführt wenn das Inaktivitätsevent kommt
                                // Event auf nicht signalisiert setzen
                                m_InactivityEvent.Reset();
                                // OnInactivityTimeReached swallows handler exceptions, so a
                                // failing handler does not end this loop.
                                m_PowerOffManagerNetCF.OnInactivityTimeReached(new EventArgs());
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_PowerOffManagerNetCF.Logger.AddFormat(LogLevel.Error, "Fehler bei der Abfrage des Events: {0}", "PowerOffManagerNetCF+EventWorkerThread.ThreadMethod", ex);
                }
            }
        }

        // Starten des Threads der die PowerDown-Notification behandelt
        private bool StartEventWorker()
        {
            // If constructing or starting the thread throws, the error is logged and false is
            // returned, which makes InternalInit fail and Init then run InternalDeinit.
            bool result = true;
            Logger.AddFormat(LogLevel.Info, "Enter StartEventWorker", "PowerOffManagerNetCF.StartEventWorker");
            try
            {
                m_EventWorkerThread = new EventWorkerThread(this);
                m_EventWorkerThread.Start();
            }
            catch (Exception ex)
            {
                result = false;
                Logger.AddFormat(LogLevel.Error, "Das Starten des EventWorkerThread ist gescheitert: {0}", "PowerOffManagerNetCF.StartEventWorker", ex);
            }
            Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave StartEventWorker - Status: {0}", "PowerOffManagerNetCF.StartEventWorker", result ? "true" : "false");
            return result;
        }

        // Beenden des Threads, der die PowerDown-Notification behandelt
        private void StopEventWorker()
        {
            bool result = true;
            Logger.AddFormat(LogLevel.Info, "Enter StopEventWorker", "PowerOffManagerNetCF.StopEventWorker");
            try
            {
                if (m_EventWorkerThread != null)
                {
                    // Waits at most THREAD_STARTING_STOPPING_TIMEOUT, four seconds, for the thread
                    // to end. Exceptions are logged rather than thrown, so InternalDeinit goes on
                    // with the service deregistration.
                    m_EventWorkerThread.Stop(THREAD_STARTING_STOPPING_TIMEOUT);
                    // Clearing the field makes a later call skip the stop.
                    m_EventWorkerThread = null;
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logger.AddFormat(LogLevel.Error, "Das Beenden des EventWorkerThread ist gescheitert: {0}", "PowerOffManagerNetCF.StopEventWorker", ex);
            }
            Logger.AddFormat(result ? LogLevel.Debug : LogLevel.Warning, "Leave StopEventWorker - Status: {0}", "PowerOffManagerNetCF.StopEventWorker", result ? "true" : "false");
        }
        #endregion

        #region event entry points

        private void OnInactivityTimeReached(EventArgs args)
        {
            Ensure.ArgumentNotNull(args, "args");
            try
            {
                // Handler exceptions are swallowed without logging, so they cannot reach the
                // worker loop.
                if (InactivityTimeReached != null) InactivityTimeReached(this, args);
            }
            catch // Kein logging, da im Action-Rumpf geloggt wird und das evtl. wiederholt durchgeführt werden kann
            {
                // Nur Aufgefangen damit die Ereignisbehandlung nicht vom Aufrufer übernommen wird
            }
        }

        private void OnPowerOn(EventArgs args)
        {
            Ensure.ArgumentNotNull(args, "args");
            Logger.AddFormat(LogLevel.Info, true, "Gerät eingeschaltet", "PowerOffManagerNetCF.OnPowerOn");
            
            bool forbidPowerOffOnHandlePowerOn;
            // The flag is copied once under m_PowerOnLock, so a change made while the handlers run
            // does not affect this power-on.
            lock (m_PowerOnLock) forbidPowerOffOnHandlePowerOn = m_ForbidPowerOffOnHandlePowerOn;
            // The variable is reused to record whether forbidding succeeded, so power-off is
            // permitted again afterwards only if it was actually forbidden. Example: flag true and
            // the service accepts, variable true, PermitPowerOff(true) runs after the handlers.
            // Flag true but the call returns false, variable false, nothing is restored.
            // PermitPowerOff takes m_InstanceLock, so this thread waits while a public call holds
            // it.
            if (forbidPowerOffOnHandlePowerOn) forbidPowerOffOnHandlePowerOn = PermitPowerOff(false);
            try
            {
                if (PowerOn!=null)
                {
                    PowerOn(this, args);
                    Logger.AddFormat(LogLevel.Info, true, "PowerOn Sequenz abgearbeitet", "PowerOffManagerNetCF.OnPowerOn");
                }
            }
            catch (Exception ex)
            {
                Logger.AddFormat(LogLevel.Error, "Fehler bei der Ereignisbehandlung <PowerOn>: {0}", "PowerOffManagerNetCF.OnPowerOn", ex);
                // Kein Rethrow, da bei einem Initialisierungsabbruch dieser Aufruf wiederholt durchgeführt werden kann
            }
            // Runs even when a handler threw, since the catch above does not rethrow.
            if (forbidPowerOffOnHandlePowerOn) PermitPowerOff(true);
        }
        #endregion

        #region disposing

        // Der Dispose-Pattern nach MS-Vorgaben für native Resourcen
        private void Dispose(bool disposing)
        {
            // Nur wenn nicht bereits disposed wurde erneut ausführen
            if (m_Disposed) return;
            // Nur bei wrapper.Dispose() ausführen und nur vor der disposed-Markierung
            if (disposing) Deinit();
            // WrapperDispose wurde nun ausgeführt
            m_Disposed = true;
        }

        /// <summary>
        /// Dispose(true) runs Deinit on the first call only; m_Disposed then makes later calls
        /// return immediately.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
