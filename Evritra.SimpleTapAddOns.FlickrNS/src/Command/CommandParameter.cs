using System;

namespace Evritra.SimpleTapAddOns.FlickrNS.Command
{
    /// <summary>
    /// The value a view hands to a command: the item the user picked.
    /// </summary>
    public class CommandParameter<T>
    {
        public CommandParameter(T customParameter)
        {
            CustomParameter = customParameter;
        }

        public T CustomParameter { get; private set; }
    }

    /// <summary>
    /// A command parameter raised by an event of type TEventArgs: the picked item.
    /// </summary>
    public class EventCommandParameter<T, TEventArgs> : CommandParameter<T> where TEventArgs : EventArgs
    {
        public EventCommandParameter(T customParameter)
            : base(customParameter)
        {
        }
    }
}
