/*
 * Lists a layer's color zones from the ColorsZoneList data provider and lets the user edit them. A
 * click opens a modal color picker for that zone, and the context menu copies or pastes a color
 * through state kept on parent.parent. Hover and selection flags are pushed onto every zone that
 * shares the hovered zone's ID. Color edits to the clicked or pasted zone raise OnColorChange with
 * that zone as sender.
 */
using System.Windows.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CustomWPFColorPicker;

namespace BrateNix.MSIGEColor;

public partial class MSIGEColorZoneList : UserControl
{
    /// <summary>
    /// Looked up from the control's resources on every access; callers cast its Data to ColorZones.
    /// </summary>
    internal ObjectDataProvider ColorsZoneList => (ObjectDataProvider)Resources["ColorsZoneList"];

	private ColorZone cz;

	private Window _advancedPickerWindow;

	internal ColorZoneSliders parent;

	private SolidColorBrush CurrentColor;

	private ColorZone copyColorZone;

	public event EventHandler OnColorChange;

	public MSIGEColorZoneList()
	{
		InitializeComponent();
		ListTop.SelectedIndex = -1;
	}

	public ColorZone CZone => cz;

	/// <summary>
	/// Stores the clicked zone in cz, so both the later dialog result and Button_Click act on it,
	/// then opens the picker preset to that zone's color.
	/// </summary>
	private void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
	{
		ListViewItem item = sender as ListViewItem;
		cz = item.DataContext as ColorZone;
		AdvancedColorPickerDialog advancedColorPickerDialog = new AdvancedColorPickerDialog();
		advancedColorPickerDialog.SetColor(ColorFromWF(cz.BackgroundColor));
		_advancedPickerWindow = new Window
		{
			AllowsTransparency = true,
			Content = advancedColorPickerDialog,
			WindowStyle = WindowStyle.None,
			ShowInTaskbar = false,
			Background = new SolidColorBrush(Colors.Transparent),
			Padding = new Thickness(0.0),
			Margin = new Thickness(0.0),
			WindowState = WindowState.Normal,
			WindowStartupLocation = WindowStartupLocation.CenterOwner,
			SizeToContent = SizeToContent.WidthAndHeight
		};
		if (_advancedPickerWindow.IsVisible && e.LeftButton == MouseButtonState.Pressed)
		{
			_advancedPickerWindow.DragMove();
		}
		_advancedPickerWindow.KeyDown += AdvancedPickerPopUpKeyDown;
		advancedColorPickerDialog.DialogResultEvent += AdvancedColorPickerDialogDialogResultEvent;
		advancedColorPickerDialog.Drag += AdvancedColorPickerDialogDrag;
		// ShowDialog blocks here until the picker window closes, either through Escape or through
		// the dialog's result event.
		ShowModal(this, _advancedPickerWindow);
	}

	private void AdvancedPickerPopUpKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Escape)
		{
			_advancedPickerWindow.Close();
		}
	}

	private void AdvancedColorPickerDialogDrag(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
	{
		_advancedPickerWindow.DragMove();
	}

	private void AdvancedColorPickerDialogDialogResultEvent(object sender, EventArgs e)
	{
		_advancedPickerWindow.Close();
		DialogEventArgs dialogEventArgs = (DialogEventArgs)e;
		// A cancelled dialog leaves the zone unchanged and raises nothing.
		if (dialogEventArgs.DialogResult != DialogResult.Cancel)
		{
			CurrentColor = dialogEventArgs.SelectedColor;
			cz.BackgroundColor = ColorFromWPF(CurrentColor.Color);
			// A color chosen for zone ID 5 is applied to every zone with that ID in the list, not
			// only to the clicked polygon.
			if (cz.ColorZoneID == 5)
			{
				SetColorToAllZones(5u, ColorFromWPF(CurrentColor.Color));
			}
			if (this.OnColorChange != null)
			{
				this.OnColorChange(cz, new EventArgs());
			}
		}
	}

	private void SetColorToAllZones(uint id, System.Drawing.Color c)
	{
		ColorZones colorZones = (ColorZones)ColorsZoneList.Data;
		foreach (ColorZone item in colorZones)
		{
			if (item.ColorZoneID == id)
			{
				item.BackgroundColor = c;
			}
		}
	}

	private static void ShowModal(UserControl control, Window advancedColorWindow)
	{
		// Making the containing window the owner lets CenterOwner place the picker over that
		// window.
		Window window = Window.GetWindow(control);
		advancedColorWindow.Owner = window;
		advancedColorWindow.ShowDialog();
	}

	private void Button_Click(object sender, RoutedEventArgs e)
	{
		// Does nothing until a zone has been clicked, because cz is set only in
		// item_MouseLeftButtonUp.
		if (cz != null)
		{
			cz.BackgroundColor = ColorFromWPF(Colors.Bisque);
			if (this.OnColorChange != null)
			{
				this.OnColorChange(cz, new EventArgs());
			}
		}
	}

	public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
	{
		return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
	}

	public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
	{
		return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
	}

	private void MSIGEColorZoneList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
	{
		// Without parent there is nowhere to read the paste state from, so the menu is left
		// unchanged.
		if (parent == null)
		{
			return;
		}
		ListViewItem listViewItem = sender as ListViewItem;
		copyColorZone = listViewItem.DataContext as ColorZone;
		if (copyColorZone != null)
		{
			ListTop.ContextMenu = ListTop.Resources["ColorZoneCM"] as ContextMenu;
			// Menu item 1 is treated as Paste and is enabled only after a copy has set isCanPaste.
			MenuItem menuItem = (MenuItem)ListTop.ContextMenu.Items[1];
			menuItem.IsEnabled = parent.parent.isCanPaste;
		}
	}

	private void MenuItem_Click(object sender, RoutedEventArgs e)
	{
		MenuItem menuItem = sender as MenuItem;
		if (menuItem == null)
		{
			return;
		}
		// Copy only stores the color and enables pasting; Paste writes that color into the zone
		// under the context menu and raises OnColorChange.
		if (menuItem.Name.Equals("miCopy"))
		{
			parent.parent.copiedColor = copyColorZone.BackgroundColor;
			parent.parent.isCanPaste = true;
		}
		else if (menuItem.Name.Equals("miPaste"))
		{
			copyColorZone.BackgroundColor = parent.parent.copiedColor;
			if (this.OnColorChange != null)
			{
				this.OnColorChange(copyColorZone, new EventArgs());
			}
		}
	}

	private void ZoneList_MouseEnter(object sender, MouseEventArgs e)
	{
		ListViewItem listViewItem = (ListViewItem)sender;
		ColorZone colorZone = listViewItem.DataContext as ColorZone;
		SetUserMouseOver(colorZone.ColorZoneID, isOver: true);
	}

	private void ZoneList_MouseLeave(object sender, MouseEventArgs e)
	{
		ListViewItem listViewItem = (ListViewItem)sender;
		ColorZone colorZone = listViewItem.DataContext as ColorZone;
		SetUserMouseOver(colorZone.ColorZoneID, isOver: false);
	}

	/// <summary>
	/// Every zone with the given ID is flagged, so a zone made of several polygons highlights as
	/// one.
	/// </summary>
	private void SetUserMouseOver(uint zoneID, bool isOver)
	{
		ColorZones colorZones = (ColorZones)ColorsZoneList.Data;
		foreach (ColorZone item in colorZones)
		{
			if (item.ColorZoneID == zoneID)
			{
				item.UserMouseOver = isOver;
			}
		}
	}

	/// <summary>
	/// Selection follows hover: zones under the mouse become selected and all others are
	/// deselected, whichever item the selection change reports.
	/// </summary>
	private void ZoneList_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		ColorZones colorZones = (ColorZones)ColorsZoneList.Data;
		foreach (ColorZone item in colorZones)
		{
			if (item.UserMouseOver)
			{
				item.UserSelect = true;
			}
			else
			{
				item.UserSelect = false;
			}
		}
	}
}
