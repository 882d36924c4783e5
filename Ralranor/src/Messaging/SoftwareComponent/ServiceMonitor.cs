using System;
using Ralranor.Messaging.Declarations;


namespace Ralranor.Messaging.SoftwareComponent
{
  /// <summary>
  /// Provides point of access for a IMessageService instance.
  /// </summary>
  public class ServiceMonitor : IMessageServiceMonitor, IDisposable
  {
    private IMessageService m_Service;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServiceMonitor"/> class.
    /// </summary>
    /// <param name="service">The service.</param>
    public ServiceMonitor(IMessageService service)
    {
      m_Service = service;
      // The service is initialised as soon as the monitor is created, before Start subscribes.
      service.Init();
    }

    /// <summary>
    /// Occurs when [incoming message].
    /// </summary>
    public event MessageEventDelegate IncomingMessage;

    #region IMessageServiceMonitor Members


    public IMessageService Service
    {
      get { return m_Service; }
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {
      // Each Start call adds another subscription, so calling it twice delivers every message
      // twice until Stop runs twice.
      m_Service.MessageReceived += new MessageReceivedDelegate(service_MessageReceived);
    }

    /// <summary>
    /// Stops this instance.
    /// </summary>
    public void Stop()
    {
      // Removal works with a new delegate because delegates to the same method on the same
      // instance compare equal.
      m_Service.MessageReceived -= new MessageReceivedDelegate(service_MessageReceived);
    }

    #endregion

    void service_MessageReceived(object sender, IMessage message)
    {
      // Messages arriving with no listener attached are dropped.
      if (IncomingMessage != null)
        IncomingMessage(sender, new MessageEventArg(message));
    }

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing before Deinit keeps messages from being forwarded during shutdown.
			Stop();
			m_Service.Deinit();
		}
  }
}
