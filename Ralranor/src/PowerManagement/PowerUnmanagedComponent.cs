/*
 * Does-nothing IPowerManagedComponent: every bool method reports success and every void method is
 * empty, so components without power handling can be used wherever one is expected.
 */
namespace Ralranor.PowerManagement
{
  public class PowerUnmanagedComponent : IPowerManagedComponent
  {
    #region Methods : implementation of IPowerManagedComponent

    public bool BindPowerManagement()
    {
      return true;
    }

    public void ReleasePowerManagement()
    {
    }

    public bool PermitPowerOff()
    {
      return true;
    }

    public bool SuppressPowerOff()
    {
      return true;
    }

    public bool ActivateHandlePowerOn()
    {
      return true;
    }

    public bool DeactivateHandlePowerOn()
    {
      return true;
    }

    public void OnHandlePowerOn()
    {
    }

    public void OnHandlePowerOff()
    {
    }

    #endregion
  }
}
