/*
 * Models one colored polygon region with an ID, holding color, hover, selection, gradient and
 * visibility as WPF dependency properties so bindings can observe them. The constructor derives a
 * padded bounding box from the polygon once, and DX, DY, W and H then expose it unchanged. The
 * color is stored as a WPF color and converted to or from System.Drawing.Color on every access
 * through the two static helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BrateNix.MSIGEColor;

[System.Xml.Serialization.XmlRoot(Namespace = "BrateNix.MSIGEColor")]
public class ColorZone : DependencyObject
{
	public class ColorZoneException : Exception
	{
		public ColorZoneException()
		{
		}
	}

	/// <summary>
	/// Stored as a WPF color with a gray default; the BackgroundColor property below is its
	/// System.Drawing view.
	/// </summary>
	public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ColorZone), new UIPropertyMetadata(Colors.Gray));

	public static DependencyProperty UserMouseOverProperty = DependencyProperty.Register("UserMouseOver", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));

	public static DependencyProperty UserSelectProperty = DependencyProperty.Register("UserSelect", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));

	public static DependencyProperty AddGradientProperty = DependencyProperty.Register("AddGradient", typeof(bool), typeof(ColorZone), new UIPropertyMetadata(false));

	public static DependencyProperty IsItemVisibileProperty = DependencyProperty.Register("IsItemVisibile", typeof(Visibility), typeof(ColorZone), new UIPropertyMetadata(Visibility.Visible));

	private double x;

	private double y;

	private double w;

	private double h;

	private uint colorZoneID;

	private PointCollection lp;

	private Visibility isItemVisibile = Visibility.Visible;

	/// <summary>
	/// A plain field rather than a dependency property, so setting IsItemEnabled raises no WPF
	/// change notification.
	/// </summary>
	private bool isItemEnabled = true;

	public System.Drawing.Color BackgroundColor
	{
		get
		{
			return ColorFromWPF((System.Windows.Media.Color)GetValue(BackgroundColorProperty));
		}
		set
		{
			SetValue(BackgroundColorProperty, ColorFromWF(value));
		}
	}

	public bool UserMouseOver
	{
		get
		{
			return (bool)GetValue(UserMouseOverProperty);
		}
		set
		{
			SetValue(UserMouseOverProperty, value);
		}
	}

	public bool UserSelect
	{
		get
		{
			return (bool)GetValue(UserSelectProperty);
		}
		set
		{
			SetValue(UserSelectProperty, value);
		}
	}

	public bool AddGradient
	{
		get
		{
			return (bool)GetValue(AddGradientProperty);
		}
		set
		{
			SetValue(AddGradientProperty, value);
		}
	}

	public Visibility IsItemVisibile
	{
		get
		{
			return (Visibility)GetValue(IsItemVisibileProperty);
		}
		set
		{
			SetValue(IsItemVisibileProperty, value);
		}
	}

	internal ColorZone()
	{
	}

	/// <summary>
	/// A null Points is treated as an empty list, giving w = h = 3 and x = y = -1. Otherwise the
	/// box moves 1 toward the low side and grows by 3, so points (10,20) and (30,50) give x = 9, y
	/// = 19, w = 23, h = 33.
	/// </summary>
	public ColorZone(uint zoneID, List<System.Windows.Point> Points, System.Drawing.Color zColor)
	{
		if (Points == null)
		{
			Points = new List<System.Windows.Point>();
		}
		lp = new PointCollection(Points);
		System.Windows.Point minXY = GetMinXY(lp);
		w = GetW(lp) + 3.0;
		h = GetH(lp) + 3.0;
		x = minXY.X - 1.0;
		y = minXY.Y - 1.0;
		BackgroundColor = zColor;
		colorZoneID = zoneID;
	}

	/// <summary>
	/// Tracks the smallest X and Y separately, so the result need not be one of the points; a null
	/// or empty collection yields (0,0).
	/// </summary>
	private System.Windows.Point GetMinXY(PointCollection lp)
	{
		double minX = 0.0;
		double minY = 0.0;
		if (lp != null && lp.Count > 0)
		{
			minX = lp[0].X;
			minY = lp[0].Y;
			foreach (System.Windows.Point item in lp)
			{
				if (item.X < minX)
				{
					minX = item.X;
				}
				if (item.Y < minY)
				{
					minY = item.Y;
				}
			}
		}
		return new System.Windows.Point(minX, minY);
	}

	/// <summary>
	/// Span of the Y values: 0 for a null, empty or single-point collection.
	/// </summary>
	private double GetH(PointCollection lp)
	{
		double minY = 0.0;
		double maxY = 0.0;
		if (lp != null && lp.Count > 0)
		{
			minY = lp[0].Y;
			maxY = lp[0].Y;
			foreach (System.Windows.Point item in lp)
			{
				if (item.Y < minY)
				{
					minY = item.Y;
				}
				if (item.Y > maxY)
				{
					maxY = item.Y;
				}
			}
		}
		return maxY - minY;
	}

	/// <summary>
	/// Same scan as GetH but over X, so a single point or an empty collection gives 0.
	/// </summary>
	private double GetW(PointCollection lp)
	{
		double minX = 0.0;
		double maxX = 0.0;
		if (lp != null && lp.Count > 0)
		{
			minX = lp[0].X;
			maxX = lp[0].X;
			foreach (System.Windows.Point item in lp)
			{
				if (item.X < minX)
				{
					minX = item.X;
				}
				if (item.X > maxX)
				{
					maxX = item.X;
				}
			}
		}
		return maxX - minX;
	}

	/// <summary>
	/// The cast truncates toward zero, so 9.7 becomes 9 and -0.5 becomes 0.
	/// </summary>
	public int DX => (int)x;

	public int DY => (int)y;

	public double W => w;

	public double H => h;

	public bool IsItemEnabled
	{
		get
		{
			return isItemEnabled;
		}
		set
		{
			isItemEnabled = value;
		}
	}

	public uint ColorZoneID => colorZoneID;

	public PointCollection PolygonPoints => lp;

	/// <summary>
	/// Copies alpha, red, green and blue byte for byte, so a round trip through ColorFromWF loses
	/// nothing.
	/// </summary>
	public static System.Drawing.Color ColorFromWPF(System.Windows.Media.Color c)
	{
		return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
	}

	public static System.Windows.Media.Color ColorFromWF(System.Drawing.Color c)
	{
		return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
	}
}
