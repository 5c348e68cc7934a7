using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrateNix.UserControls
{
    /// <summary>
    /// In-place rename box of the action and profile trees. It shows its text like a label until
    /// StartEdit makes it editable; Enter or losing the focus commits the edit, Escape cancels it.
    /// A committed edit puts the text into NewText and, when the text changed, raises OnTextChange.
    /// </summary>
    public class EditBox : TextBox
    {
        #region Fields

        private bool editing = false;
        private string textBeforeEdit;

        #endregion

        #region Constructors

        public EditBox()
        {
            EndEditLook();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The caption the box shows; after a committed edit, the text entered. Setting it shows
        /// the value as the text (handlers put an old caption back this way).
        /// </summary>
        public static readonly DependencyProperty NewTextProperty =
            DependencyProperty.Register("NewText", typeof(object), typeof(EditBox),
                new FrameworkPropertyMetadata(null, OnNewTextChanged));

        public object NewText
        {
            get { return GetValue(NewTextProperty); }
            set { SetValue(NewTextProperty, value); }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when an edit is committed with a text that differs from the one it started with;
        /// NewText then holds the new text.
        /// </summary>
        public event EventHandler OnTextChange;

        #endregion

        #region Public Methods

        /// <summary>
        /// Makes the box editable, focuses it and selects its text.
        /// </summary>
        public void StartEdit()
        {
            textBeforeEdit = Text;
            editing = true;
            IsReadOnly = false;
            IsHitTestVisible = true;
            Focusable = true;
            BorderThickness = new Thickness(1);
            Background = SystemColors.WindowBrush;
            Focus();
            SelectAll();
        }

        #endregion

        #region Overrides

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (editing && (e.Key == Key.Enter || e.Key == Key.Escape))
            {
                e.Handled = true;
                EndEdit(e.Key == Key.Enter, true);
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Runs before LostFocus, so before a LostFocus binding of Text updates its source:
            // handlers still see the old caption there.
            if (editing)
                EndEdit(true, false);
            base.OnLostKeyboardFocus(e);
        }

        #endregion

        #region Private Methods

        private static void OnNewTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditBox box = (EditBox)d;
            string text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            if (box.Text != text)
                box.SetCurrentValue(TextProperty, text);
        }

        /// <summary>
        /// Leaves edit mode. A commit keeps the text and reports a change, a cancel restores the
        /// text the edit started with; refocus hands the focus back to the tree item holding the box.
        /// </summary>
        private void EndEdit(bool commit, bool refocus)
        {
            editing = false;
            if (!commit)
                SetCurrentValue(TextProperty, textBeforeEdit);

            // NewText keeps its binding: the handlers compare it with the bound caption.
            if (commit && Text != textBeforeEdit)
            {
                SetCurrentValue(NewTextProperty, Text);
                if (OnTextChange != null)
                    OnTextChange(this, EventArgs.Empty);
            }

            bool hadFocus = IsKeyboardFocused;
            EndEditLook();
            if (refocus && hadFocus)
            {
                DependencyObject ancestor = VisualTreeHelper.GetParent(this);
                while (ancestor != null && !(ancestor is TreeViewItem))
                    ancestor = VisualTreeHelper.GetParent(ancestor);
                if (ancestor != null)
                    ((TreeViewItem)ancestor).Focus();
            }
        }

        private void EndEditLook()
        {
            IsReadOnly = true;
            IsHitTestVisible = false;
            Focusable = false;
            BorderThickness = new Thickness(0);
            Background = Brushes.Transparent;
            Select(0, 0);
        }

        #endregion
    }
}
