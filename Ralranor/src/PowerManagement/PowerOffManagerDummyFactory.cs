namespace Ralranor.PowerManagement
{
   public class PowerOffManagerDummyFactory : IPowerOffManagerFactory
   {
      #region Fields

      private IPowerOffManager m_PowerOffManager;

      #endregion
      #region IPowerOffManagerFactory Member

      /// <summary>
      /// Creates just one instance of the IPowerOffManager interface.
      /// If there is an existing m_PowerOffManager member this object will be returned.
      /// </summary>
      /// <returns>
      /// New instance of IPowerOffMamager.
      /// </returns>
      public IPowerOffManager Create()
      {
         // The check is not locked, so two threads calling Create at the same moment on one
         // factory can each get a separate instance.
         if (m_PowerOffManager == null)
         {
            m_PowerOffManager = new PowerOffManagerDummy();
         }

         // Each factory instance keeps its own manager, so two factories hand out two different
         // managers.
         return m_PowerOffManager;
      }

      #endregion
   }
}
