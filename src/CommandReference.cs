using System;
using System.Windows;
using System.Windows.Input;

namespace BrateNix
{
    /// <summary>
    /// CommandReference enables an ICommand to be bound from XAML.
    /// CommandReference is a freezable that supports inheritance.
    /// 
    /// For ItemsControls, all of the data context settings are lost when items are "prepared" for containment.
    /// If you wish to hook up commands out of that scope, simply use a CommandReference instead.
    /// 
    /// CommandReference has the same DependencyProperty as the actual command.
    /// For example, to bind to a view model's Foo command:
    /// 
    /// <pre>
    /// <local:CommandReference x:Key="FooCommandReference" Command="{Binding Foo}" />
    /// </pre>
    /// </summary>
    public class CommandReference : Freezable, ICommand
    {
        /// <summary>
        /// Forwarded from the wrapped command: the Command property callback moves a forwarding
        /// handler from the old command to the new one, which raises this event.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Changing Command moves the CanExecuteChanged subscription from the old command to the
        /// new one; either one may be null.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandReference), new PropertyMetadata(new PropertyChangedCallback((x, y) =>
            {
                CommandReference commandReference = x as CommandReference;
                var oldCommand = y.OldValue as ICommand;
                var newCommand = y.NewValue as ICommand;

                if (oldCommand != null)
                    oldCommand.CanExecuteChanged -= commandReference.OnCommandCanExecuteChanged;

                if (newCommand != null)
                    newCommand.CanExecuteChanged += commandReference.OnCommandCanExecuteChanged;
            })));

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandReference.CommandProperty); }
            set { this.SetValue(CommandReference.CommandProperty, value); }
        }

        public bool CanExecute(object parameter)
        {
            // With no Command set, this reports that the command cannot execute.
            return Command != null ? Command.CanExecute(parameter) : false;
        }

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }
        /// <summary>
        /// Required by Freezable. Being a Freezable lets the reference sit in resources and still
        /// receive the inherited DataContext for its binding.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }
    }
}
