namespace Ralranor.PowerManagement
{
  /// <summary>
  /// Hands out one shared manager: the first Create builds it, every later call returns that same
  /// instance.
  /// </summary>
  public class PowerOffManagerNetCFFactory : IPowerOffManagerFactory
  {
    #region InnerData

    private IPowerOffManager m_PowerOffManager;

    #endregion

    #region Methods : implementation of IPowerOffManagerFactory

    public IPowerOffManager Create()
    {
      // Falls PowerOffManager bereits erstellt wurde - diesen zurueckgeben
      if (m_PowerOffManager != null)
      {
        return m_PowerOffManager;
      }

      // PowerOffManager neu erstellen
      m_PowerOffManager = new PowerOffManagerNetCF();

      // PowerOnHandler nicht erlauben, da im PowerOffHandler ein PowerOn 
      // Implizit erfolgt. Um Einfrieren wegen PowerStatemgmt zu vermeiden, 
      // das auf PowerOn wartet. Siehe LM-115
      ((PowerOffManagerNetCF)m_PowerOffManager).ForbidPowerOffOnHandlePowerOn = true;

      return m_PowerOffManager;
    }

    #endregion

  }
}
