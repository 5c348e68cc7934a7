/*
 * Edits a single clipboard action: a command string, a delay, and two recorded key sequences
 * (start and end), each kept as a pair of press and release action lists. The start and end pairs
 * live in their own fields, while _actionsToEdit/_actionsToHide alias whichever pair belongs to
 * the focused key text block. The keyboard hook records into that aliased press list, and
 * SetNewActionList writes the alias back into the matching pair. Recording runs only while the
 * application is active and a key block has focus. Save builds a fresh ClipboardAction from the
 * current fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Localization;
using IxreRia.Actions;
using IxreRia.CommunicationsManager;
using IxreRia.Utils;
using Utilities;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace BrateNix.UserControls.SepparateActionListEditors
{
    public partial class ClipboardActionControl : IActionListEditor
    {
        #region Variables

        /// <summary>
        /// Clone of the incoming press list; only used to decide whether the loaded data was a lone
        /// clipboard action.
        /// </summary>
        private ActionList _actions;
        private ClipboardAction _clipboardAction;
        /// <summary>
        /// Tracks application activation; combined with the key block's focus to decide whether the
        /// keyboard hook runs.
        /// </summary>
        private bool _applicationActive;
        private readonly KBHookManagerHIDs _kbHook;
        private readonly ActionListParser _parser;
        private Window _mainWindow;
        /// <summary>
        /// Re-entrancy guard for DisplayActionList: a nested call sets _hasMoreActions instead of
        /// redrawing, and the outer call loops to redraw.
        /// </summary>
        private bool _displaying;
        private volatile bool _hasMoreActions;
        /// <summary>
        /// The start or end key block now receiving recorded keys, or null when neither is active;
        /// its Name selects which pair the alias fields refer to.
        /// </summary>
        private TextBlock _activeTextBlock;

        /// <summary>
        /// Stored press and release lists for the start key; replaced by reference, not copied,
        /// when CopyActionsToRightControl runs while the start block is active.
        /// </summary>
        private ActionList _startActionsToEdit;
        private ActionList _startActionsToHide;

        private ActionList _endActionsToEdit;
        private ActionList _endActionsToHide;

        /// <summary>
        /// Aliases of the start or end pair (the same list objects, so clearing them clears the
        /// stored pair), or null when no key block is active.
        /// </summary>
        private ActionList _actionsToEdit;
        private ActionList _actionsToHide;

        private int _delay;
        /// <summary>
        /// True while ShowActionList loads data, so FireStateChange raises nothing for changes the
        /// load itself causes.
        /// </summary>
        private bool _isLoading;

        public ClipboardActionControl()
        {
            InitializeComponent();
            
            // In the designer the constructor stops here, leaving the lists, hook and parser
            // unset.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            _startActionsToEdit = new ActionList();
            _startActionsToHide = new ActionList();

            _endActionsToEdit = new ActionList();
            _endActionsToHide = new ActionList();

            _kbHook = new KBHookManagerHIDs();
            _parser = new ActionListParser();
            
            checkStartKey.IsChecked = true;
            checkEndKey.IsChecked = true;
        }

        /// <summary>
        /// Each key sequence goes through SetNewActionList with _activeTextBlock pointed at its
        /// block for the moment, so the display goes to that block and CopyActionsToRightControl
        /// stores the lists in the start or end pair.
        /// </summary>
        public void ShowActionList(ActionList actionsPress, ActionList actionsRelease, bool doubleAction)
        {
            _isLoading = true;

            if (actionsPress == null)
            {
                actionsPress = new ActionList();
            }

            if (actionsRelease == null)
            {
                actionsRelease = new ActionList();
            }

            _actions = actionsPress.Clone();
            // Anything other than exactly one ClipboardAction falls back to a new default
            // ClipboardAction, e.g. a delay followed by a clipboard action loads as a default
            // action.
            _clipboardAction = ExtractActionIfAvailble(_actions);


            textClipboardAction.Text = _clipboardAction.Command;
            textDelay.Text = _clipboardAction.Delay.ToString();

            ActionList startPress;
            ActionList startRelease;

            // Resplit turns the stored start-key sequence into the press and release lists the
            // editor works on.
            ActionList.Resplit(_clipboardAction.StartKey, new ActionList(), out startPress, out startRelease);
            checkStartKey.IsChecked = true;
            _activeTextBlock = textStartKey;
            SetNewActionList(startPress, startRelease);

            ActionList endPress;
            ActionList endRelease;

            ActionList.Resplit(_clipboardAction.EndKey, new ActionList(), out endPress, out endRelease);
            checkEndKey.IsChecked = true;
            _activeTextBlock = textEndKey;
            SetNewActionList(endPress, endRelease);

            // Leaving no block active means nothing records until the user focuses a key block.
            _activeTextBlock = null;

            _isLoading = false;
            return;

        }

        /// <summary>
        /// True only for a list of exactly one element that is a ClipboardAction; an empty list and
        /// a list of two clipboard actions both give false.
        /// </summary>
        private bool IsAvailableForExtraction(ActionList actions)
        {
            if (actions.Count == 1)
            {
                var action = actions[0];
                if (action is ClipboardAction)
                {
                    return true;
                }
            }
            return false;
        }

        private ClipboardAction ExtractActionIfAvailble(ActionList actions)
        {
            if (IsAvailableForExtraction(actions))
            {
                return (actions[0] as ClipboardAction);
            }
            else
            {
                return new ClipboardAction();
            }
        }



        /// <summary>
        /// Builds a new ClipboardAction rather than changing the loaded one; the result is a press
        /// list of that one action and an empty release list.
        /// </summary>
        public void Save(out ActionList actionsPress, out ActionList actionsRelease)
        {
            var action = new ClipboardAction();
            action.Command = textClipboardAction.Text;

            // Trimming works in place on the stored start lists, so the trimmed lists stay in the
            // editor after saving.
            CleanupActionDelays(_startActionsToEdit, _startActionsToHide);

            action.StartKey = Combine(_startActionsToEdit, _startActionsToHide);

            CleanupActionDelays(_endActionsToEdit, _endActionsToHide);

            action.EndKey = Combine(_endActionsToEdit, _endActionsToHide);
            // Validate if delay was forcibly overflown
            action.Delay = getValidatedDelayValue(textDelay.Text);
            // Writing the clamped value back shows what was saved, e.g. 70000 becomes 60000.
            textDelay.Text = action.Delay.ToString();

            actionsPress = new ActionList() { action };
            actionsRelease = new ActionList();
        }

        /// <summary>
        /// Removes at most one DelayAction from the front and one from the back of each list, in
        /// place. Example: [Delay, KeyDown, Delay] becomes [KeyDown], and [Delay] alone becomes
        /// empty.
        /// </summary>
        private void CleanupActionDelays(ActionList actionsPress, ActionList actionsRelease)
        {
            if (actionsPress != null && actionsPress.Count > 0)
            {
                var firstA = actionsPress.First() as DelayAction;
                ActionAbstract lastA = actionsPress.Last() as DelayAction;

                if (firstA != null)
                {
                    actionsPress.RemoveAt(0);
                }
                // In a one-element list the first and last delay are the same item, already
                // removed above; the Count check stops a second removal from the now-empty list.
                if (lastA != null && actionsPress.Count > 0)
                {
                    actionsPress.RemoveAt(actionsPress.Count - 1);
                }
            }

            if (actionsRelease != null && actionsRelease.Count > 0)
            {
                var firstA = actionsRelease.First() as DelayAction;
                ActionAbstract lastA = actionsRelease.Last() as DelayAction;

                if (firstA != null)
                {
                    actionsRelease.RemoveAt(0);
                }
                if (lastA != null && actionsRelease.Count > 0)
                {
                    actionsRelease.RemoveAt(actionsRelease.Count - 1);
                }
            }
        }

        #endregion Variables

        #region State Change Handling




        public event EventHandler OnStateChange;

        /// <summary>
        /// Valid only when all four stored lists exist and both the start and the end sequence
        /// release every key they press, as judged by CheckAllKeysReleased.
        /// </summary>
        public bool IsValidSaveState()
        {
            if (_startActionsToEdit != null && _startActionsToHide != null && _endActionsToEdit != null && _endActionsToHide != null)
            {
                bool result = (!HasUnreleasedUnpressedKeys(_startActionsToEdit, _startActionsToHide)
                    && !HasUnreleasedUnpressedKeys(_endActionsToEdit, _endActionsToHide));

                return result;
            }

            return false;
        }

        bool HasUnreleasedUnpressedKeys(ActionList actionsPress, ActionList actionsRelease)
        {
            return !ActionListCollection.CheckAllKeysReleased(actionsPress, actionsRelease);
        }

        /// <summary>
        /// Empty loaded data or a lone clipboard action allow switching; anything else gives false,
        /// since ShowActionList loaded it as a default action instead.
        /// </summary>
        public bool IsDataValidForSwitching()
        {
            if (_actions.Count <= 0)
            {
                return true;
            }
            return IsAvailableForExtraction(_actions);
        }

        public void SetInitialFocus()
        {
            textClipboardAction.Focus();
        }
        /// <summary>
        /// Sets or clears the "glow" Tag on the border of the active block; any block not named
        /// textStartKey counts as the end key.
        /// </summary>
        private void LabelsAfterFocusChange(bool gotFocus)
        {

            if (_activeTextBlock != null)
            {
                if (_activeTextBlock.Name == "textStartKey")
                {
                    startRecordBorder.Tag = gotFocus
                                         ? "glow"
                                         : "";
                }
                else
                {
                    endRecordBorder.Tag = gotFocus
                                         ? "glow"
                                         : "";
                }
            }
        }
        /// <summary>
        /// Repoints the working aliases at the pair that belongs to the active block, or drops them
        /// when none is active.
        /// </summary>
        private void ActionListsAfterFocusChange()
        {
            if (_activeTextBlock != null)
            {
                if (_activeTextBlock.Name == "textStartKey")
                {
                    _actionsToEdit = _startActionsToEdit;
                    _actionsToHide = _startActionsToHide;

                }
                else
                {
                    _actionsToEdit = _endActionsToEdit;
                    _actionsToHide = _endActionsToHide;
                }
            }
            else
            {
                _actionsToEdit = null;
                _actionsToHide = null;
            }
        }

        #endregion State Change Handling



        #region Text Box Logic

        void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // The old block's glow is cleared before _activeTextBlock changes, since
            // LabelsAfterFocusChange acts on whichever block is active at the time.
            LabelsAfterFocusChange(false);
            if (sender is TextBlock)
            {
                _activeTextBlock = (TextBlock)sender;
            }
            LabelsAfterFocusChange(true);
            ActionListsAfterFocusChange();
        }

        void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            LabelsAfterFocusChange(false);
            _activeTextBlock = null;
            ActionListsAfterFocusChange();
        }

        #endregion Text Box Logic

        #region Keyboard Hook Logic

        /// <summary>
        /// Recording is allowed only while the application is active and the active key block
        /// itself holds focus.
        /// </summary>
        public bool RecodingState()
        {
            if (!_applicationActive)
            {
                return false;
            }

            if (_activeTextBlock == null || (!(_activeTextBlock.IsFocused)))
            {
                return false;
            }
            return true;
        }

        void UpdateRecordingState()
        {
            bool recordingState = RecodingState();

            // The hook starts or stops only when the wanted state differs from its current one, so
            // repeated focus events do not restart it.
            if (recordingState == _kbHook.Hooked)
            {
                return;
            }

            if (recordingState)
            {
                _kbHook.StartHook();
            }
            else
            {
                _kbHook.EndHook();
            }
        }

        void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Activation changes feed UpdateRecordingState, so recording stops when the
            // application loses activation.
            Application.Current.Activated += CurrentActivated;
            Application.Current.Deactivated += CurrentDeactivated;
            _applicationActive = SSUtil.IsTalriRoActive();

            _kbHook.DelayRecord = false;

			// Keyboard focus changes anywhere in the main window re-check the recording state; if
			// no Window is found in the parent chain, those events are not subscribed.
			_mainWindow = this.GetMainWindow(this);
			if (_mainWindow != null)
			{
				_mainWindow.GotKeyboardFocus += MainKeyboardFocusChanged;
				_mainWindow.LostKeyboardFocus += MainKeyboardFocusChanged;
			}

            _kbHook.KeyLogged += KbHookKeyLogged;
            _kbHook.FirstKeyLogged += KbHookFirstKeyLogged;

            _activeTextBlock = null;
        }

        void CurrentDeactivated(object sender, EventArgs e)
        {
            _applicationActive = false;
            UpdateRecordingState();
        }

        void CurrentActivated(object sender, EventArgs e)
        {
            _applicationActive = true;
            UpdateRecordingState();
        }

        /// <summary>
        /// Walks up the logical Parent chain; gives null when the chain reaches a null parent or a
        /// non-FrameworkElement before any Window.
        /// </summary>
        private Window GetMainWindow(DependencyObject item)
        {
            if (item is Window)
            {
                return item as Window;
            }
            else if (item is FrameworkElement)
            {
				return GetMainWindow(((FrameworkElement) item).Parent);
            }
            else
            {
                return null;
            }
        }

        void KbHookKeyLogged(object sender, EventArgs e)
        {
            Console.WriteLine("Second");
            // Shows the hook's StartAction, which SetNewActionList set to the active press list,
            // so new keys appear in the focused block.
            DisplayActionList(_kbHook.StartAction);
            FireStateChange();
        }

        /// <summary>
        /// Raises OnStateChange later on the control's dispatcher at ApplicationIdle priority;
        /// nothing is queued while loading or when no handler is attached.
        /// </summary>
        private void FireStateChange()
        {
            if (!_isLoading && OnStateChange != null)
            {
                this.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        OnStateChange.Invoke(this, new KeyboardRecorderControl.NonVisualEventArgs());
                    }),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle, new object[0]);

            }
        }

        /// <summary>
        /// The first key of a new recording wipes the active pair, so the recording replaces the
        /// old sequence instead of extending it.
        /// </summary>
        void KbHookFirstKeyLogged(object sender, EventArgs e)
        {
            Console.WriteLine("First");
            ClearAllAndShow();
        }

        #endregion Keyboard Hook Logic

        #region Update Logic

        /// <summary>
        /// Clears the active pair first, then gives the start and end pairs new empty lists; the
        /// delay text is left as it is.
        /// </summary>
        public void ClearAll()
        {
            ClearAllAndShow();
            _startActionsToEdit = new ActionList();
            _startActionsToHide = new ActionList();

            _endActionsToEdit = new ActionList();
            _endActionsToHide = new ActionList();

            _startActionsToEdit.Clear();
            _startActionsToHide.Clear();
            _endActionsToEdit.Clear();
            _endActionsToHide.Clear();

            textClipboardAction.Text = string.Empty;
            textStartKey.Text = string.Empty;
            textEndKey.Text = string.Empty;

            SetInitialFocus();
            FireStateChange();
        }

        /// <summary>
        /// With no active block both aliases are null, and SetNewActionList only hands the hook a
        /// new empty list; nothing is shown or stored.
        /// </summary>
        public void ClearAllAndShow()
        {
            if (_actionsToEdit != null)
            {
                _actionsToEdit.Clear();
            }
            if (_actionsToHide != null)
            {
                _actionsToHide.Clear();
            }

            Update();
        }

        public void Update()
        {
            SetNewActionList(_actionsToEdit, _actionsToHide);
        }


        /// <summary>
        /// Null lists become empty ones. The hook's StartAction is the same object as
        /// _actionsToEdit, so recorded keys land directly in the stored list.
        /// </summary>
        public void SetNewActionList(ActionList newActionListPress, ActionList newActionListRelease)
        {
            _actionsToEdit = InitIfNull(newActionListPress);
            _actionsToHide = InitIfNull(newActionListRelease);

            _kbHook.StartAction = _actionsToEdit;

            var actionList = Combine(_actionsToEdit, _actionsToHide);
            DisplayActionList(actionList);
            CopyActionsToRightControl();
        }

        /// <summary>
        /// Writes the aliases back into the start or end pair chosen by the active block's Name;
        /// with no active block the pairs are untouched.
        /// </summary>
        private void CopyActionsToRightControl()
        {
            if (_activeTextBlock != null)
            {
                if (_activeTextBlock.Name == "textStartKey")
                {
                    _startActionsToEdit = _actionsToEdit;
                    _startActionsToHide = _actionsToHide;

                }
                else
                {
                    _endActionsToEdit = _actionsToEdit;
                    _endActionsToHide = _actionsToHide;
                }
            }
        }

        private ActionList Combine(ActionList actionsToEdit, ActionList actionsToHide)
        {
            return ActionList.Combine(actionsToEdit, actionsToHide);
        }

        private static ActionList InitIfNull(ActionList newActionListPress)
        {
            if (newActionListPress == null)
            {
                return new ActionList();
            }
            return newActionListPress;
        }

        void MainKeyboardFocusChanged(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateRecordingState();
        }
        #endregion Update Logic

        #region Display Logic

        void DisplayActionList(ActionList newActionList)
        {
            if (_activeTextBlock == null)
            {
                return;
            }

            // A call made during a redraw only flags another pass; the running loop then redraws
            // again from its own newActionList argument.
            if (_displaying)
            {
                _hasMoreActions = true;
                return;
            }

            _displaying = true;
            try
            {
                _hasMoreActions = true;

                while (_hasMoreActions)
                {
                    _hasMoreActions = false;

                    var parsedActionList = _parser.UserStringFromData(newActionList);
                    if (_activeTextBlock == null)
                    {
                        return;
                    }

                    _activeTextBlock.Inlines.Clear();
                    var brush = true;

                    try
                    {
                        // ColorIndex holds segment boundaries, so n entries make n-1 segments.
                        // Example: boundaries [0,3,7] over "abcdefg" give "abc" unshaded and
                        // "defg" shaded.
                        for (int i = 0; i < parsedActionList.ColorIndex.Count - 1; i++)
                        {
                            var start = parsedActionList.ColorIndex[i];
                            var count = parsedActionList.ColorIndex[i + 1] - parsedActionList.ColorIndex[i];
                            var userstring = parsedActionList.UserString;
                            // Boundaries past the end are clamped: with [0,5,10] over a
                            // seven-character string, the second segment starts at 5 and its count
                            // drops from 5 to 2.
                            if (start > userstring.Length)
                            {
                                break;
                            }
                            if (start + count > userstring.Length)
                            {
                                count = userstring.Length - start;
                            }
                            var prevStr = parsedActionList.UserString.Substring(start, count);

                            var r = new Run(prevStr);
                            // Every second segment, starting with the second, gets a gray
                            // background whose shade depends on the current skin.
                            if (!brush)
                            {
                                if (GuiManager.currentSkin == GuiSkin.WOW)
                                {
                                    r.Background = Brushes.SlateGray;

                                }
                                else
                                {
                                    r.Background = Brushes.LightGray;
                                }
                            }
                            _activeTextBlock.Inlines.Add(r);
                            brush = !brush;
                        }

                    }
                    catch (Exception ex)
                    {
                        LogWriter.LogSystem(ex.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LogWriter.LogSystem(e.ToString());
            }
            _displaying = false;
        }


        #endregion
        #region Private Members

        /// <summary>
        /// Empties the active pair and its text, then runs SetNewActionList so the hook and the
        /// stored pair refer to the cleared lists.
        /// </summary>
        void MenuItemClearClick(object sender, RoutedEventArgs e)
        {
            if (_activeTextBlock == null || _actionsToEdit == null || _actionsToHide == null)
            {
                return;
            }
            _actionsToEdit.Clear();
            _actionsToHide.Clear();

            _activeTextBlock.Inlines.Clear();
            LabelsAfterFocusChange(true);

            SetNewActionList(_actionsToEdit, _actionsToHide);
        }

        /// <summary>
        /// Mouse mode ends when the pointer leaves the active block or when no block is active;
        /// leaving another block keeps it on.
        /// </summary>
        private void TextMouseLeave(object sender, MouseEventArgs e)
        {
            if (_activeTextBlock == null || sender == _activeTextBlock)
            {
                _kbHook.SetMouseMode(false);
            }
        }

        /// <summary>
        /// Clicking a key block focuses it and puts the hook into mouse mode.
        /// </summary>
        private void TextMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock)
            {
                ((TextBlock)sender).Focus();
                _kbHook.SetMouseMode(true);
            }
        }

        private void CheckStartKeyStateChanged(object sender, RoutedEventArgs e)
        {
            ClearOnCheck(checkStartKey, textStartKey);
        }

        private void CheckEndKeyStateChanged(object sender, RoutedEventArgs e)
        {
            ClearOnCheck(checkEndKey, textEndKey);
        }

        /// <summary>
        /// Unchecking clears that key's pair: the block is made active just long enough for
        /// ClearAllAndShow to target its lists, then deactivated and disabled. Afterwards no block
        /// is active, even if the other one had focus.
        /// </summary>
        private void ClearOnCheck(CheckBox checkBox, TextBlock textBlock)
        {
            if (checkBox.IsChecked != null && checkBox.IsChecked.Value)
            {
                textBlock.IsEnabled = true;
            }
            else
            {
                _activeTextBlock = textBlock;
                ActionListsAfterFocusChange();
                ClearAllAndShow();

                _activeTextBlock = null;
                ActionListsAfterFocusChange();
                textBlock.IsEnabled = false;
            }
            FireStateChange();
        }

        /// <summary>
        /// Edits that leave text not parsing as an Int32 lose each inserted segment; deletions add
        /// no text and stay, so an empty box is kept.
        /// </summary>
        private void TextDelayTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Int32.TryParse(textDelay.Text, out _delay))
            {
                var carretIndex = textDelay.CaretIndex;
                foreach (var change in e.Changes)
                {
                    if (change.AddedLength > 0)
                    {
                        textDelay.Text = textDelay.Text.Remove(change.Offset, change.AddedLength);
                    }
                }

                // Example: typing "a" between the digits of "12" gives "1a2" with caret 2; the "a"
                // is removed and the caret goes to 1, where it was typed. A caret past the new
                // text length moves to the end.
                textDelay.CaretIndex = carretIndex > textDelay.Text.Length ? textDelay.Text.Length : carretIndex > 0 ? carretIndex - 1 : 0;
            }
            FireStateChange();
        }

        private void TextClipboardActionTextChanged(object sender, TextChangedEventArgs e)
        {
            // Limits the command to 100 characters, e.g. a 150-character paste keeps the first
            // 100.
            if (textClipboardAction.Text.Length > 100)
            {
                // The handler is detached while truncating so setting Text does not run it again.
                textClipboardAction.TextChanged -= TextClipboardActionTextChanged;
                textClipboardAction.Text = textClipboardAction.Text.Substring(0, 100);
                textClipboardAction.TextChanged += TextClipboardActionTextChanged;
            }
            FireStateChange();
        }

        /// <summary>
        /// Blank text gives 0; other text is parsed and clamped to 0..60000, so -5 becomes 0.
        /// </summary>
        private int getValidatedDelayValue(string delay)
        {
            if (delay.Trim() == "")
            {
                return 0;
            }
            int result = Int32.Parse(delay);
            if (result < 0)
            {
                result = 0;
            }
            if (result > 60000)
            {
                result = 60000;
            }
            return result;
        }


        #endregion Private Members
    }
}
