/*
 * Runs a chain of steps when triggered: BeforeCommand, BeforeStoryboard, Command, AfterStoryboard,
 * then AfterCommand. Each storyboard's Completed event starts the next step, and when a storyboard
 * is unset the next step is called directly instead. Each command is executed with a null
 * parameter, and nothing runs unless Command is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace Dalneto.Utils.Behaviors
{
    public class CommandWithAnimationAction : TriggerAction<UIElement>
    {
        private int _repeatCount = 0;

        public static readonly DependencyProperty BeforeCommandProperty =
                    DependencyProperty.Register("BeforeCommand", typeof(ICommand),
                    typeof(CommandWithAnimationAction),
                    new UIPropertyMetadata());

        public static readonly DependencyProperty BeforeStoryboardProperty =
                    DependencyProperty.Register("BeforeStoryboard", typeof(Storyboard),
                    typeof(CommandWithAnimationAction),
                    new UIPropertyMetadata());

        public static readonly DependencyProperty CommandProperty =
                   DependencyProperty.Register("Command", typeof(ICommand),
                   typeof(CommandWithAnimationAction),
                   new UIPropertyMetadata());

        public static readonly DependencyProperty AfterStoryboardProperty =
                   DependencyProperty.Register("AfterStoryboard", typeof(Storyboard),
                   typeof(CommandWithAnimationAction),
                   new UIPropertyMetadata());

        public static readonly DependencyProperty AfterCommandProperty =
                           DependencyProperty.Register("AfterCommand", typeof(ICommand),
                           typeof(CommandWithAnimationAction),
                           new UIPropertyMetadata());

        public ICommand BeforeCommand
        {
            get { return (ICommand)GetValue(BeforeCommandProperty); }
            set { SetValue(BeforeCommandProperty, value); }
        }

        public Storyboard BeforeStoryboard
        {
            get
            {
                return (Storyboard)GetValue(BeforeStoryboardProperty);
            }
            set
            {
                SetValue(BeforeStoryboardProperty, value);
            }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public Storyboard AfterStoryboard
        {
            get
            {
                return (Storyboard)GetValue(AfterStoryboardProperty);
            }
            set
            {
                SetValue(AfterStoryboardProperty, value);
            }
        }

        public ICommand AfterCommand
        {
            get { return (ICommand)GetValue(AfterCommandProperty); }
            set { SetValue(AfterCommandProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            if (Command == null)
            {
                return;
            }

            if (BeforeStoryboard != null)
            {
                // Removing before adding keeps a single subscription per storyboard, so repeated
                // invokes do not run the command several times per completion; the subscription
                // stays after the chain ends, so beginning that storyboard elsewhere also runs
                // Command.
                BeforeStoryboard.Completed -= ExecuteCommand;
                BeforeStoryboard.Completed += ExecuteCommand;
            }
            if (AfterStoryboard != null)
            {
                AfterStoryboard.Completed -= ExecuteAfterCommand;
                AfterStoryboard.Completed += ExecuteAfterCommand;
            }
            _repeatCount = 0;
            ExecuteBeforeCommand(this, EventArgs.Empty);
        }

        /// <summary>
        /// BeforeCommand runs before the storyboard starts; with a storyboard, its Completed event
        /// continues the chain, otherwise ExecuteCommand runs at once.
        /// </summary>
        private void ExecuteBeforeCommand(object sender, EventArgs e)
        {
            if (BeforeCommand != null)
            {
                BeforeCommand.Execute(null);
            }
            if (BeforeStoryboard != null)
            {
                BeforeStoryboard.Begin();
            }
            else
            {
                ExecuteCommand(sender, e);
            }
        }

        private void ExecuteCommand(object sender, EventArgs e)
        {
            _repeatCount++;
            // Checked again because the chain can resume from a Completed event after Command has
            // been cleared.
            if (Command == null)
            {
                return;
            }
            Command.Execute(null);
            // Same handoff as the earlier stage: AfterStoryboard's Completed event reaches
            // ExecuteAfterCommand.
            if (AfterStoryboard != null)
            {
                AfterStoryboard.Begin();
            }
            else
            {
                ExecuteAfterCommand(sender, e);
            }
        }

        /// <summary>
        /// Last step of the chain; it runs once for each executed Command.
        /// </summary>
        private void ExecuteAfterCommand(object sender, EventArgs e)
        {
            if (AfterCommand != null)
            {
                AfterCommand.Execute(null);
            }
        }
    }
}
