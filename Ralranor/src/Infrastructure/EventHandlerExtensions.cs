/*
 * Extension methods that raise an event only when it has subscribers, optionally marshalling onto
 * a Windows Forms control's thread or discarding handler exceptions.
 */
using System;
using System.Windows.Forms;

namespace Ralranor.Infrastructure
{
  public static class EventHandlerExtensions
  {
    public static void Call<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
    {
      if (handler != null)
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// The control is checked before the handler, so a null control throws even when nobody
    /// subscribes; Invoke blocks until the control's thread has run the handler.
    /// </summary>
    public static void CallAndInvokeIfRequired<T>(this EventHandler<T> handler, object sender, T args, Control control) where T : EventArgs
    {
      Ensure.ArgumentNotNull(control, "control");
      if (handler != null)
      {
        if (control.InvokeRequired)
        {
          control.Invoke((Action)(() => handler(sender, args)));
        }
        else
        {
          handler(sender, args);
        }
      }
    }

    public static void Call<T>(this EventHandler handler, object sender, T args) where T : EventArgs
    {
      if (handler != null)
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// Any exception from a subscriber is swallowed; because a multicast delegate stops at the
    /// first throwing subscriber, later subscribers are then not called.
    /// </summary>
    public static void SaveCall<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
    {
      if (handler != null)
      {
        try
        {
          handler(sender, args);
        }
        catch
        {
        }
      }
    }

    public static void SaveCall<T>(this EventHandler handler, object sender, T args) where T : EventArgs
    {
      if (handler != null)
      {
        try
        {
          handler(sender, args);
        }
        catch
        {
        }
      }
    }
  }
}
