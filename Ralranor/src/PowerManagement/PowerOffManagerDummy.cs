using System;
using Ralranor.Log;

namespace Ralranor.PowerManagement
{
   /// <summary>
   /// Every request is accepted and only logged; nothing touches the device. Each public member
   /// returns true exactly when Init has been called and Deinit has not, apart from the null checks
   /// in Save and the notification methods.
   /// </summary>
   public sealed class PowerOffManagerDummy : IPowerOffManager, IDisposable
   {
      #region Fields

      private Object m_SyncLock;
      private Boolean m_Init;
      private Boolean m_Disposed;
      private ILogger m_Logger;

      #endregion

      #region Properties

      /// <summary>
      /// Gets the lock object for synchronsiation
      /// </summary>
      private Object SyncLock
      {
         get
         {
            // The lock object is created on first use without a lock of its own, so two threads
            // that reach it first at the same moment can each create and lock a different object.
            // Creating it in a constructor or field initialiser would close that gap.
            if (m_SyncLock == null)
            {
               m_SyncLock = new Object();
            }
            return m_SyncLock;
         }
      }

      /// <summary>
      /// Get whether the internal state of the power off manager is properly intialized
      /// </summary>
      public Boolean IsInit
      {
         get
         {
            lock (SyncLock)
            {
               return m_Init;
            }
         }
      }

      /// <summary>
      /// Get/ set the logger
      /// </summary>
      public ILogger Logger
      {
         get
         {
            // A missing logger is replaced by a LogNull, so every method can log without checking
            // for null. Setting Logger to null brings back a fresh LogNull on the next read.
            if (m_Logger == null)
            {
               m_Logger = new LogNull();
            }
            return m_Logger;
         }

         set
         {
            m_Logger = value;
         }
      }

      #endregion

      #region IPowerOffManager Member

      /// <summary>
      /// Intializes the internal state of the the PowerOffManager.
      /// </summary>
      /// <returns></returns>
      public Boolean Init()
      {
         // Init and Deinit take the same lock as every other member, so no call sees the flag
         // change halfway through its work.
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Init", "PowerOffManagerDummy.Init");

            // IsInit locks SyncLock again; this is fine because a C# lock is reentrant on the same
            // thread.
            if (!IsInit)
            {
               m_Init = true;
            }

            Logger.AddFormat(LogLevel.Info, "Leave Init", "PowerOffManagerDummy.Init");

            // Init always reports success, and a second call leaves the state unchanged.
            return true;
         }
      }

      /// <summary>
      /// Deintializes the internal state of the PowerOffManager
      /// </summary>
      public void Deinit()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Deinit", "PowerOffManagerDummy.Deinit");

            // Deinit on a manager that was never initialised does nothing apart from logging. A
            // later Init makes the manager usable again.
            if (IsInit)
            {
               m_Init = false;
            }

            Logger.AddFormat(LogLevel.Info, "Leave Deinit", "PowerOffManagerDummy.Deinit");
         }
      }

      /// <summary>
      /// Loads the PowerManagerConfiguration
      /// </summary>
      /// <param name="configuration">
      /// Parameter will contain the PowerManagerConfiguration.
      /// </param>
      /// <returns>
      /// True of success; otherwise false 
      /// </returns>
      [Obsolete]
      public Boolean Load(out PowerManagerConfiguration configuration)
      {
         // The out value is set before the lock, so the caller gets null whenever initialisation
         // is missing.
         configuration = null;

         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Load", "PowerOffManagerDummy.Load");

            Boolean ret = EnsureInitialized();

            if (ret)
            {
               // A fresh default configuration is returned on every call; nothing is ever read
               // from storage.
               configuration = new PowerManagerConfiguration();
            }

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave Load - Status: {0}", 
                             "PowerOffManagerDummy.Load", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Saves the PowerManagerConfiguration
      /// </summary>
      /// <param name="configuration">
      /// Parameter contains the PowerManagerConfiguration.
      /// </param>
      /// <returns>
      /// True of success; otherwise false 
      /// </returns>
      [Obsolete]
      public Boolean Save(PowerManagerConfiguration configuration)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Save", "PowerOffManagerDummy.Save");

            Boolean ret = EnsureInitialized();

            // A null configuration fails the call even after initialisation, and it is logged as a
            // warning.
            ret = ret && (configuration != null);

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave Save - Status: {0}", 
                             "PowerOffManagerDummy.Save", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Sets the idle timeout technical managed by the PowerOffManager in seconds.
      /// </summary>
      /// <param name="timeout">
      /// Idle timeout in seconds.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      [Obsolete]
      public Boolean SetIdleTimeout(Int32 timeout)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter SetIdleTimeout", "PowerOffManagerDummy.SetIdleTimeout");

            // The timeout value is neither checked nor stored, so zero or negative values succeed
            // as well.
            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave SetIdleTimeout - Status: {0}", 
                             "PowerOffManagerDummy.SetIdleTimeout", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Resets the idle timeout technical managed by the PowerOffManager.
      /// </summary>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      [Obsolete]
      public Boolean ResetIdleTimeout()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter ResetIdleTimeout", "PowerOffManagerDummy.ResetIdleTimeout");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave ResetIdleTimeout - Status: {0}", 
                             "PowerOffManagerDummy.ResetIdleTimeout", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Enables the technical management of idle time as part of the PowerOffManager.
      /// If the idle timeout is reached the InactivityTimeReached event is raised.
      /// </summary>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      [Obsolete]
      public Boolean Enable()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Enable", "PowerOffManagerDummy.Enable");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave Enable - Status: {0}", 
                             "PowerOffManagerDummy.Enable", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Disables the technical management of idle time as part of the PowerOffManager.
      /// </summary>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      [Obsolete]
      public Boolean Disable()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter Disable", "PowerOffManagerDummy.Disable");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave Disable - Status: {0}", 
                             "PowerOffManagerDummy.Disable", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Sets the state whether a power off is permitted or not
      /// </summary>
      /// <param name="permit">
      /// If true; then a power off is permitted
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean PermitPowerOff(Boolean permit)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter PermitPowerOff", "PowerOffManagerDummy.PermitPowerOff");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave PermitPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.PermitPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Overrides the internal state for permitting power off and permites a power off.
      /// </summary>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean ForcePermitPowerOff()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter ForcePermitPowerOff", "PowerOffManagerDummy.ForcePermitPowerOff");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave ForcePermitPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.ForcePermitPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Gets the state whether a power off is permitted or not
      /// </summary>
      /// <param name="permitted">
      /// Parameter will contain the permittence state
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean PermittedPowerOff(out Boolean permitted)
      {
         // The reported permission is always true, whatever was passed to PermitPowerOff or
         // ForcePermitPowerOff, and even when the call fails.
         permitted = true;

         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter PermittedPowerOff", "PowerOffManagerDummy.PermittedPowerOff");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave PermittedPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.PermittedPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Performs the power off of the device initiated by software. A power off is only performed
      /// if a power off was permitted.
      /// Caller will return immediately after starting powering off the device, it should not
      /// close the controlling application at all and should wait until the device is powered off.
      /// </summary>
      public void PowerOff()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter PowerOff", "PowerOffManagerDummy.PowerOff");

            // The device is never powered off. The result is only logged, because PowerOff returns
            // void and the caller cannot see it.
            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave PowerOff - Status: {0}", 
                             "PowerOffManagerDummy.PowerOff", ret ? "true" : "false");
         }
      }

      /// <summary>
      /// Registers an application to be notified when a power off is initiated by the platform.
      /// After some internal safety checks the IPowerOffNotification.OnPowerOff method will be
      /// called if a power off is initiated.
      /// If the application does not handle the notification before the specified timespan is
      /// reached; then the internal safety checks have succeeded and a power off is performed.
      /// </summary>
      /// <param name="notification">
      /// Notification object.
      /// </param>
      /// <param name="handlePowerOffTime">
      /// The handle power off time.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean RegisterPowerOffNotification(IPowerOffNotification notification, TimeSpan handlePowerOffTime)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter RegisterPowerOffNotification", 
                             "PowerOffManagerDummy.RegisterPowerOffNotification");

            Boolean ret = EnsureInitialized();

            // A null notification is rejected, but a valid one is not stored. No notification is
            // ever raised, and handlePowerOffTime is ignored.
            ret = ret && (notification != null);

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave RegisterPowerOffNotification - Status: {0}", 
                             "PowerOffManagerDummy.RegisterPowerOffNotification", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Deregisters an application from being notified when a power off is initiated.
      /// </summary>
      /// <param name="notification">
      /// Notification object
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean DeregisterPowerOffNotification(IPowerOffNotification notification)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter DeregisterApplication", 
                             "PowerOffManagerDummy.DeregisterPowerOffNotification");

            Boolean ret = EnsureInitialized();

            // Deregistering succeeds for any non-null object, including one that was never
            // registered.
            ret = ret && (notification != null);

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave DeregisterPowerOffNotification - Status: {0}", 
                             "PowerOffManagerDummy.DeregisterPowerOffNotification", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Enables/ disables that the device lock screen is shown when the display has turned
      /// off again after ab auto power on or user specific power on.
      /// It depends weather the device lock screen is shown whether this device lock screen
      /// is enabled and visible.
      /// Depending on the user policy it will be locked. So it can only resumed after successfully
      /// entering the device password.
      /// It will never be locked if the application changes into the forground.
      /// It will never be locked if one of the uinpackers are running that the _ralranor.sys.shell_
      /// will not unlock the screen.
      /// </summary>
      /// <param name="enable">
      /// True to enable; otherwise false.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean EnableDeviceLockScreen(Boolean enable)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter EnableDeviceLockScreen", "PowerOffManagerDummy.EnableDeviceLockScreen");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave EnableDeviceLockScreen - Status: {0}", 
                             "PowerOffManagerDummy.EnableDeviceLockScreen", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Gets whether the device lock screen is shown when the display has turned off again after
      /// ab auto power on or user specific power on.
      /// It depends weather the device lock screen is shown whether this device lock screen
      /// is enabled and visible.
      /// Depending on the user policy it will be locked. So it can only resumed after successfully
      /// entering the device password.
      /// It will never be locked if the application changes into the forground.
      /// It will never be locked if one of the uinpackers are running that the _ralranor.sys.shell_
      /// will not unlock the screen.
      /// </summary>
      /// <param name="enabled">
      /// Parameter will contain whether the devicwe lock screen is enabled or not.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean DeviceLockScreenEnabled(out Boolean enabled)
      {
         // Always reports false, regardless of EnableDeviceLockScreen.
         enabled = false;

         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter DeviceLockScreenEnabled", 
                             "PowerOffManagerDummy.DeviceLockScreenEnabled");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave DeviceLockScreenEnabled - Status: {0}", 
                             "PowerOffManagerDummy.DeviceLockScreenEnabled", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Is an alias for the SetLockScreenVisible(Boolean visible) funcrion of the System.WorkingSet.
      /// Sets whether the device lock screen is visible or hidden when the display has turned off again after
      /// ab auto power on or user specific power on.
      /// It depends weather the device lock screen is shown whether this device lock screen
      /// is enabled and visible.
      /// Depending on the user policy it will be locked. So it can only resumed after successfully
      /// entering the device password.
      /// It will never be locked if the application changes into the forground.
      /// It will never be locked if one of the uinpackers are running that the _ralranor.sys.shell_
      /// will not unlock the screen.
      /// </summary>
      /// <param name="visible">
      /// True to show the device lock screen; otherwise false to hide.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean SetDeviceLockScreenVisible(Boolean visible)
      {         
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter SetDeviceLockScreenVisible", 
                             "PowerOffManagerDummy.SetDeviceLockScreenVisible");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave SetDeviceLockVisible - Status: {0}", 
                             "PowerOffManagerDummy.SetDeviceLockScreenVisible", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Gets whether the device lock screen is visible or hidden when the display has turned off again after
      /// ab auto power on or user specific power on.
      /// It depends weather the device lock screen is shown whether this device lock screen
      /// is enabled and visible.
      /// Depending on the user policy it will be locked. So it can only resumed after successfully
      /// entering the device password.
      /// It will never be locked if the application changes into the forground.
      /// It will never be locked if one of the uinpackers are running that the _ralranor.sys.shell_
      /// will not unlock the screen.
      /// </summary>
      /// <param name="visible">
      /// Parameter will contain whether the device lock screen is visible or not.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean DeviceLockScreenVisible(out Boolean visible)
      {
         // Always reports false, regardless of SetDeviceLockScreenVisible.
         visible = false;

         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter DeviceLockScreenVisible", 
                             "PowerOffManagerDummy.DeviceLockScreenVisible");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave DeviceLockScreenEnabled - Status: {0}", 
                             "PowerOffManagerDummy.DeviceLockScreenVisible", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Enables/ disables the permission of an automatic power off if the device has not
      /// returned to the last calling application with a certain period of time.
      /// </summary>
      /// <param name="enable">
      /// True to enable; otherwise false.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean PermitAutoPowerOff(Boolean enable)
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter PermitAutoPowerOff", "PowerOffManagerDummy.PermitAutoPowerOff");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave PermitAutoPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.PermitAutoPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Gets whether automatic power off is permitted or not.
      /// </summary>
      /// <param name="enabled">
      /// Parameter will contain whether automatic power off is permitted.
      /// </param>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean PermittedAutoPowerOff(out Boolean enabled)
      {
         // Always reports false, even after PermitAutoPowerOff(true) or ForcePermitAutoPowerOff.
         enabled = false;

         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter PermittedAutoPowerOff", "PowerOffManagerDummy.PowerOffManagerDummy");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave PermittedAutoPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.PermittedAutoPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Overrides the internal state for permitting automatic power off and permites a automatic power off.
      /// It will last until a user specific power on is occured.
      /// </summary>
      /// <returns>
      /// True of success; otherwise false
      /// </returns>
      public Boolean ForcePermitAutoPowerOff()
      {
         lock (SyncLock)
         {
            Logger.AddFormat(LogLevel.Info, "Enter ForcePermitAutoPowerOff", "PowerOffManager.ForcePermitAutoPowerOff");

            Boolean ret = EnsureInitialized();

            Logger.AddFormat(ret ? LogLevel.Info : LogLevel.Warning, "Leave ForcePermitAutoPowerOff - Status: {0}", 
                             "PowerOffManagerDummy.ForcePermitAutoPowerOff", ret ? "true" : "false");

            return ret;
         }
      }

      /// <summary>
      /// Weather the PowerOffManager is initialized will be tested.
      /// </summary>
      /// <returns>
      /// True if initialized; otherwise false
      /// </returns>
      private Boolean EnsureInitialized()
      {
         // Callers already hold SyncLock, and IsInit locks it again on the same thread. Calling
         // this without the lock would still read the flag under the lock.
         Boolean ret = IsInit;

         if (!ret)
         {
            // The message is logged at Error level, while the calling method logs its own failed
            // result as a Warning.
            Logger.AddFormat(LogLevel.Error, "Der PowerOffManager ist noch nicht initialisiert", 
                             "PowerOffManagerDummy.EnsureInitialized");
         }

         return ret;
      }

      #endregion

      /// <summary>
      /// This event is raised if the internal idle timeout is reached.
      /// </summary>
      [Obsolete]
      public event InactivityTimeReachedEventHandler InactivityTimeReached;

      /// <summary>
      /// This event is raised if the application returns to the last application.
      /// </summary>
      [Obsolete]
      public event PowerOnEventHandler PowerOn;

      #region IDisposable Member

      /// <summary>
      /// Releases the internal state of the PowerOffManager.
      /// </summary>
      /// <param name="disposing">
      /// True if called from Dispose; otherwise false
      /// </param>
      private void Dispose(Boolean disposing)
      {
         // The disposed flag makes repeated Dispose calls do nothing.
         if (!m_Disposed)
         {
            if (disposing)
            {
               // Deinit is reached only from Dispose(true). The class has no finalizer, so
               // disposing is always true here.
               Deinit();
            }

            // Disposing does not block further use: a later Init is accepted and calls succeed
            // again.
            m_Disposed = true;
         }
      }

      /// <summary>
      /// Releases the internal state of the PowerOffManager.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      #endregion
   }
}
