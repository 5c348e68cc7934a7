/*
 * A bindable display model for one keyboard hotspot. The constructor copies the Hotspot's name as
 * caption and tooltip, its id and its polygon points. It also computes a padded bounding box from
 * those points. Dependency properties carry visibility, key-press count and label width for
 * binding. The caption getters add the count only when it is zero or more.
 */
namespace BrateNix.UserControls
{
	using System;
	using System.Windows.Media;
	using IxreRia.BLManager.Entities;
	using System.Windows;

	public class StatHotSpot : HotSpotAction
	{
		string oldlblCaption;
		readonly string lblCaption;
		private string hLabel = new global::Localization.LString("{ea5958a3-60e0-4133-84d8-e649165de07e}", "Button").Translated;
		readonly string lblTooltip;
		readonly Guid hotSpotID;
		readonly int hotSpotType;
		readonly double x, y, w, h;
		readonly PointCollection lp;
		Hotspot hotspotObj = null;
		
		public static readonly DependencyProperty HsIsVisibleProperty = DependencyProperty.Register("HsIsVisible",
		                                                                                            typeof (bool), typeof (StatHotSpot),
		                                                                                            new UIPropertyMetadata(false));
		
		
		/// <summary>
		/// The default of -1 means no count, so CaptionPress and CaptionPressH return the bare
		/// caption.
		/// </summary>
		public static readonly DependencyProperty KeyPressCountProperty = DependencyProperty.Register("KeyPressCount",
		                                                                                              typeof (int), typeof (StatHotSpot),
		                                                                                              new UIPropertyMetadata(-1));
		public bool HsIsVisible
		{
			get { return (bool) GetValue(HsIsVisibleProperty); }
			set { SetValue(HsIsVisibleProperty, value); }
		}
		public static readonly DependencyProperty MyHLabelW = DependencyProperty.Register("HLabelW", typeof (double),
		                                                                                  typeof (StatHotSpot),
		                                                                                  new UIPropertyMetadata((double) 40));
		
		/// <summary>
		/// This field is separate from KeyPressCountProperty; PressCountText reads this field,
		/// while the caption getters read the dependency property.
		/// </summary>
		private int keyPressCount = -1;
		
		public int KeyPressCount
		{
			get { return (int) GetValue(KeyPressCountProperty); }
			set
			{
				SetValue(KeyPressCountProperty, value);
			}
		}
		
		public double HLabelW
		{
			get { return (double) GetValue(MyHLabelW); }
			set { SetValue(MyHLabelW, value); }
		}
		/// <summary>
		/// Computed on each read: caption "Esc" with count 5 gives "Esc\n5" here and "Esc - 5" in
		/// CaptionPressH.
		/// </summary>
		public string CaptionPress
		{
			get
			{
				string buff = lblCaption;
				if (this.KeyPressCount >= 0)
				{
					buff = lblCaption + "\n" + this.KeyPressCount.ToString();
				}
				return buff;
			}
		}
		public string CaptionPressH
		{
			get
			{
				string buff = lblCaption;
				if (this.KeyPressCount >= 0)
				{
					buff = lblCaption + " - " + this.KeyPressCount.ToString();
				}
				return buff;
			}
		}
		
		private readonly Color bagrColor = Color.FromRgb(0x00, 0x00, 0x8B);
		private Color foreColor = Color.FromRgb(0xF5, 0xF5, 0xF5);
		
		public StatHotSpot(Hotspot myHotspot)
		{
			lblCaption = myHotspot.Name;
			// A null name becomes an empty string, so the captions never hold null.
			if (string.IsNullOrEmpty(lblCaption)) lblCaption = string.Empty;
			oldlblCaption = lblCaption;
			
			lblTooltip = myHotspot.Name;
			if (string.IsNullOrEmpty(lblTooltip)) lblTooltip = string.Empty;
			
			hotSpotID = myHotspot.Id;
			hotSpotType = 0;
			lp = new PointCollection(myHotspot.Coordinates);
			
			// Inverting dark blue (0, 0, 0x8B) gives (0xFF, 0xFF, 0x74).
			foreColor = ColorInvert(bagrColor);
			
			Point mml = GetMinXY(lp);
			
			// The box grows by one unit before the minimum and two after the maximum; points
			// (10,20), (30,20) and (30,40) give x=9, y=19, w=23, h=23.
			w = (GetW(lp) + 3);
			h = (GetH(lp) + 3);
			
			x = (mml.X - 1);
			y = (mml.Y - 1);
			
			this.hotspotObj = myHotspot;
		}
		
		/// <summary>
		/// Seeding with the first point lets negative coordinates work; null or empty input gives
		/// 0.
		/// </summary>
		private double GetH(PointCollection lp)
		{
			double Minival = 0;
			double Maxival = 0;
			if (lp != null && lp.Count > 0)
			{
				Minival = lp[0].Y;
				Maxival = lp[0].Y;
				foreach (Point p in lp)
				{
					if (p.Y < Minival)
					{
						Minival = p.Y;
					}
					if (p.Y > Maxival)
					{
						Maxival = p.Y;
					}
				}
			}
			
			return Maxival-Minival;
		}
		private double GetW(PointCollection lp)
		{
			double Minival = 0;
			double Maxival = 0;
			if (lp != null && lp.Count > 0)
			{
				Minival = lp[0].X;
				Maxival = lp[0].X;
				foreach (Point p in lp)
				{
					if (p.X < Minival)
					{
						Minival = p.X;
					}
					if (p.X > Maxival)
					{
						Maxival = p.X;
					}
				}
			}
			
			return Maxival-Minival;
		}
		/// <summary>
		/// Null or empty input gives (0, 0); X and Y minimums may come from different points.
		/// </summary>
		private Point GetMinXY(PointCollection lp)
		{
			double MinivalX = 0;
			double MinivalY = 0;
			if (lp != null && lp.Count>0)
			{
				MinivalX = lp[0].X;
				MinivalY = lp[0].Y;
				foreach (Point p in lp)
				{
					if (p.X < MinivalX)
					{
						MinivalX = p.X;
					}
					if (p.Y < MinivalY)
					{
						MinivalY = p.Y;
					}
				}
			}
			return new Point(MinivalX,MinivalY);
		}
		
		public string Caption
		{
			get { return lblCaption; }
		}
		
		public string HLabel
		{
			get
			{
				return hLabel;
			}
			set
			{
				hLabel = value;
			}
		}
		
		public string Tooltip
		{
			get { return lblTooltip; }
		}

		public int DX
		{
			// The cast truncates toward zero, so 9.7 gives 9.
			get { return (int)x; }
		}

		public int DY
		{
			get { return (int)y; }
		}
		public double W
		{
			get { return w; }
		}

		public double H
		{
			get { return h; }
		}

		public int HotSpotType
		{
			get { return hotSpotType; }
		}

		public Guid ID
		{
			get { return hotSpotID; }
		}

		public PointCollection PolygonPoints
		{
			get { return lp; }
		}
		public Hotspot HotspotObj
		{
			get { return hotspotObj; }
			set { hotspotObj = value; }
		}

		public Color ColorInvert(Color colorIn)
		{
			// Each color channel is subtracted from 255, and alpha is kept.
			return Color.FromArgb(colorIn.A, (byte)((Colors.White).R - colorIn.R), (byte)((Colors.White).G - colorIn.G), (byte)((Colors.White).B - colorIn.B));
		}

		public string PressCountText
		{
			get { return this.keyPressCount.ToString(); }
		}

		public Rect LabelRectangle
		{
			// Reads through hotspotObj, which the HotspotObj setter can replace.
			get { return this.hotspotObj.LabelRectangle; }
		}
	}
}
