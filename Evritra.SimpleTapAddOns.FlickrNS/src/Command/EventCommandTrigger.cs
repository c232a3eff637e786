using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Evritra.SimpleTapAddOns.FlickrNS.Command
{
    /// <summary>
    /// Attached to an element in a view, runs Command when the named routed event ("Click",
    /// "TreeViewItem.Selected") is raised there, with an EventCommandParameter holding
    /// CustomParameter.
    /// </summary>
    public class EventCommandTrigger : Freezable, ICmdTrigger
    {
        public static readonly DependencyProperty TriggerProperty =
            DependencyProperty.RegisterAttached("Trigger", typeof(ICmdTrigger), typeof(EventCommandTrigger), new PropertyMetadata(null, OnTriggerChanged));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(EventCommandTrigger));

        public static readonly DependencyProperty CustomParameterProperty =
            DependencyProperty.Register("CustomParameter", typeof(object), typeof(EventCommandTrigger));

        public static ICmdTrigger GetTrigger(DependencyObject element)
        {
            return (ICmdTrigger)element.GetValue(TriggerProperty);
        }

        public static void SetTrigger(DependencyObject element, ICmdTrigger value)
        {
            element.SetValue(TriggerProperty, value);
        }

        private static void OnTriggerChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((ICmdTrigger)e.NewValue).Initialize((FrameworkElement)element);
            }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CustomParameter
        {
            get { return GetValue(CustomParameterProperty); }
            set { SetValue(CustomParameterProperty, value); }
        }

        /// <summary>
        /// The routed event's name, with its owner type's name where the element is not that type.
        /// </summary>
        public string Event { get; set; }

        public void Initialize(FrameworkElement source)
        {
            RoutedEvent routedEvent = EventManager.GetRoutedEvents().First(r => r.OwnerType.Name + "." + r.Name == Event
                || (r.Name == Event && r.OwnerType.IsInstanceOfType(source)));
            MethodInfo handler = typeof(EventCommandTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            source.AddHandler(routedEvent, Delegate.CreateDelegate(routedEvent.HandlerType, this, handler));
        }

        private void OnEvent(object sender, RoutedEventArgs e)
        {
            if (Command != null)
            {
                Command.Execute(new EventCommandParameter<object, RoutedEventArgs>(CustomParameter));
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventCommandTrigger();
        }
    }
}
