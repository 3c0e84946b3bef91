/*
 * Creates equally sized pages inside a parent and switches between them, either by sliding them
 * vertically on a timer or by sending the other pages to the back. GetPanel adds pages and stamps
 * each with its list index in Tag. MoveToPage starts a switch, and timer_Tick then moves the
 * outgoing and incoming pages one step per tick, page by page, until the target is reached.
 * Delay.SuperYes is 1 while a slide runs and 0 once it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	public class PanelManager
	{
		private readonly int _uiLeft;
		private readonly int _uiWidth;
		private List<IPanelEx> _panelPages = new List<IPanelEx>();
		private IPanelEx _pageStop;
		private IPanelEx _pageFrom;
		private IPanelEx _pageTo;
		private Timer _timer;
		private int _currentPageIndex;
		private int _directionYN;
		private bool _bNoVanish = true;

		public PanelManager(int left, int width)
		{
			_uiLeft = left;
			_uiWidth = width;
		}
		public List<IPanelEx> PanelPages
		{
			get { return _panelPages; }
		}

		public int PageCount
		{
			get { return _panelPages.Count; }
		}


		/// <summary>
		/// A position of exactly 1.0 creates and registers a new page; any other value returns the
		/// most recently added page. Later pages start at Y 259, below the first page at Y 20, so
		/// they can slide up into view. The timer is made once, when a second page exists.
		/// </summary>
		public IPanelEx GetPanel(IControl parent, double position)
		{
			if (position == 1.0)
			{
				var pageTo = new PanelEx();
				pageTo.BackColor = Color.WhiteSmoke;
				pageTo.Size = new Size(_uiWidth, 172);
				pageTo.Tag = _panelPages.Count;
				if (_panelPages.Count > 0 && _bNoVanish)
					pageTo.Location = new Point(_uiLeft, 259);
				else
					pageTo.Location = new Point(_uiLeft, 20);
				pageTo.MouseMove += pageTo_MouseMove;
				_panelPages.Add(pageTo);
				if (_panelPages.Count > 1 && _bNoVanish && _timer == null)
				{
					_timer = new Timer();
					_timer.Interval = 1;
					_timer.Tick += timer_Tick;
				}
				CntlHelp.Add(parent, pageTo);
				return pageTo;
			}
			return _panelPages[_panelPages.Count - 1];
		}


		/// <summary>
		/// With a timer, only the direction and the first neighbour are set here, and
		/// _currentPageIndex changes when the last tick ends. Without a timer, the switch is
		/// immediate.
		/// </summary>
		public void MoveToPage(int nextPageIndex)
		{
			if (_currentPageIndex != nextPageIndex)
			{
				if (_timer != null)
				{
					Delay.SuperYes = 1;
					_directionYN = nextPageIndex - _currentPageIndex;
					_pageFrom = _panelPages[_currentPageIndex];
					if (_currentPageIndex < nextPageIndex)
						_pageTo = _panelPages[_currentPageIndex + 1];
					else
						_pageTo = _panelPages[_currentPageIndex - 1];
					_timer.Enabled = true;
				}
				else
				{
					for (int n = 0; n < _panelPages.Count; n++)
					{
						if (n != nextPageIndex)
							_panelPages[n].SendToBack();
					}
					_currentPageIndex = nextPageIndex;
				}
			}
		}

		/// <summary>
		/// Forward example: the incoming page at Y 259 moves 50 per tick to 209, 159, 109 and 59.
		/// At 59, which is below 70, both pages shift by 39 so that it lands exactly on 20.
		/// Backward mirrors this from -219 to -19, then 39 more. A multi-page move chains: the page
		/// that arrived becomes the outgoing one, and _directionYN steps toward 1 or -1.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			if (_directionYN > 0)
			{
				if (_pageTo.Location.Y < 70)
				{
					int cy = _pageTo.Location.Y - 20;
					_pageFrom.Location = new Point(_pageFrom.Location.X, _pageFrom.Location.Y - cy);
					_pageTo.Location = new Point(_pageTo.Location.X, _pageTo.Location.Y - cy);
					if (_directionYN != 1)
					{
						_pageFrom = _pageTo;
						_pageTo = _panelPages[(int)_pageTo.Tag + 1];
						_directionYN--;
					}
					else
					{
						_timer.Enabled = false;
						_currentPageIndex = (int)_pageTo.Tag;
						Delay.SuperYes = 0;
					}
				}
				else
				{
					_pageFrom.Location = new Point(_pageFrom.Location.X, _pageFrom.Location.Y - 50);
					_pageTo.Location = new Point(_pageTo.Location.X, _pageTo.Location.Y - 50);
				}
			}
			else if (_directionYN < 0)
			{
				if (_pageTo.Location.Y > -30)
				{
					int cy = 20 - _pageTo.Location.Y;
					_pageFrom.Location = new Point(_pageFrom.Location.X, _pageFrom.Location.Y + cy);
					_pageTo.Location = new Point(_pageTo.Location.X, _pageTo.Location.Y + cy);
					if (_directionYN != -1)
					{
						_pageFrom = _pageTo;
						_pageTo = _panelPages[(int)_pageTo.Tag - 1];
						_directionYN++;
					}
					else
					{
						_timer.Enabled = false;
						_currentPageIndex = (int)_pageTo.Tag;
						Delay.SuperYes = 0;
					}
				}
				else
				{
					_pageFrom.Location = new Point(_pageFrom.Location.X, _pageFrom.Location.Y + 50);
					_pageTo.Location = new Point(_pageTo.Location.X, _pageTo.Location.Y + 50);
				}
			}
			else
				throw new Exception("Move Direction is 0");
		}

		private void SetRecordPositions()
		{
			_currentPageIndex = 0;
			if (_panelPages.Count < 2) return;

			if (_bNoVanish)
			{
				for (int n = 1; n < _panelPages.Count; n++)
				{
					_panelPages[n].Location = new Point(_uiLeft, 259);
				}
				_panelPages[0].Location = new Point(_uiLeft, 20);
			}
			else
			{
				for (int n = 1; n < _panelPages.Count; n++)
				{
					_panelPages[n].SendToBack();
				}
			}
		}

		/// <summary>
		/// Enabling also resets the pages, and the current index, to page 0.
		/// </summary>
		public void EnablePages(bool enable)
		{
			for (int n = 0; n < _panelPages.Count; n++)
				_panelPages[n].Enabled = enable;
			if (enable)
				SetRecordPositions();
		}

		/// <summary>
		/// Any mouse movement over a page clears a nonzero Delay.Btn.
		/// </summary>
		private void pageTo_MouseMove(object sender, MouseEventArgs e)
		{
			if (Delay.Btn == 0) return;
			Delay.Btn = 0;
		}

	}
}
