using System;

namespace Ralranor.PowerManagement
{
   /// <summary>
   /// Handler of the event raised when the device returns from power off.
   /// </summary>
   public delegate void PowerOnEventHandler(object sender, EventArgs args);

   /// <summary>
   /// Handler of the event raised when the idle timeout is reached.
   /// </summary>
   public delegate void InactivityTimeReachedEventHandler(object sender, EventArgs args);

   /// <summary>
   /// Controls when the device may power off and notifies registered components.
   /// </summary>
   public interface IPowerOffManager
   {
      Boolean IsInit { get; }

      Boolean PermitPowerOff(Boolean permit);

      Boolean ForcePermitAutoPowerOff();

      Boolean RegisterPowerOffNotification(IPowerOffNotification notification, TimeSpan handlePowerOffTime);

      Boolean DeregisterPowerOffNotification(IPowerOffNotification notification);

      event InactivityTimeReachedEventHandler InactivityTimeReached;

      event PowerOnEventHandler PowerOn;
   }

   /// <summary>
   /// Creates the power-off manager.
   /// </summary>
   public interface IPowerOffManagerFactory
   {
      IPowerOffManager Create();
   }

   /// <summary>
   /// Is told when a power off is initiated.
   /// </summary>
   public interface IPowerOffNotification
   {
      void HandlePowerOff();
   }

   /// <summary>
   /// A component that binds to the power management.
   /// </summary>
   public interface IPowerManagedComponent
   {
      bool BindPowerManagement();

      void ReleasePowerManagement();

      bool PermitPowerOff();

      bool SuppressPowerOff();

      bool ActivateHandlePowerOn();

      bool DeactivateHandlePowerOn();
   }
}
