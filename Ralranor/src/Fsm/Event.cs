using System.Diagnostics;
using Ralranor.Infrastructure;

namespace Ralranor.Fsm
{
	/// <summary>
	/// Immutable object that represents a system event
	/// </summary>
	/// <typeparam name="TId">Type of the enum representing all possible events</typeparam>
	[DebuggerStepThrough]
	public class Event<TId>
	{
	    public Event(TId id)
	    {
	        // Rejects a null id; for value-type enums this check always passes.
	        Ensure.ArgumentNotNull(id, "id");

            Id = id;
	    }

	    /// <summary>
		/// Id of the event
		/// </summary>
        public TId Id { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so a subclass of Event is never equal to a base Event
            // with the same id.
            if (obj.GetType() != typeof(Event<TId>)) return false;
            return Id.Equals(((Event<TId>)obj).Id);
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal ids give equal hash codes.
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id.ToString();
        }
	}
}
