/*
 * Flattens a sitemap into a single RecyclerView list, one row per page, where each row gets an
 * icon for its page type, a left indent for its depth and a highlight colour when it is the
 * selected position. Every position has its own view type, so a holder only ever shows the
 * position it was created for. That lets OnBindViewHolder fill a holder once and mark it Handled,
 * and lets the holder's Id stand in for its position when it is reattached. Clicks on flow and
 * wireframe rows recolour the text and pass the position to the owning activity. The lookup
 * helpers convert between positions, page names, URLs and page objects, all indexed like the
 * flattened list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Activity;
using Quaratia.Share.App.Droid.Resources;
using Quaratia.Share.App.Droid.Utilities;
using GalreRo.Model;

namespace Quaratia.Share.App.Droid.Adapter
{
	class PrototypeSitemapAdapter : RecyclerView.Adapter
	{
		public interface IOnItemClickListener
		{
			void OnClick(View view, int position);
		}

		/// <summary>
		/// Multiplied by 10 in OnBindViewHolder, giving 30 dip of indent per depth level.
		/// </summary>
		private const int INDENT_MULTIPLIER = 3;

		/// <summary>
		/// OnCreateViewHolder uses only the four-argument constructor, so ImageView and Id are set
		/// only there; the other constructors leave them null and 0.
		/// </summary>
		private class PageViewHolder : RecyclerView.ViewHolder
		{
			public readonly RelativeLayout RelativeLayout;
			public readonly ImageView ImageView;
			public readonly TextView TextView;
			/// <summary>
			/// Position the holder was created for, taken from viewType; OnViewAttachedToWindow
			/// compares it with ToBeSelectedPosition.
			/// </summary>
			public readonly int Id;
			/// <summary>
			/// Set after the first bind, so later binds return early and click handlers and the
			/// margin are never added twice.
			/// </summary>
			public bool Handled { get; set; }

			public PageViewHolder(TextView v) : base(v)
			{
				TextView = v;
			}
			public PageViewHolder(RelativeLayout r) : base(r)
			{
				RelativeLayout = r;
			}
			public PageViewHolder(RelativeLayout r, TextView t) : base(r)
			{
				RelativeLayout = r;
				TextView = t;
			}

			public PageViewHolder(RelativeLayout r, ImageView i, TextView t, int id) : base(r)
			{
				RelativeLayout = r;
				ImageView = i;
				TextView = t;
				Id = id;
			}
		}
		/// <summary>
		/// Index equals adapter position; _Dataset holds the matching page names in the same order.
		/// </summary>
		private readonly IList<AxPageRow> _AxPages;

		private readonly string[] _Dataset;
		private readonly PrototypeWebViewActivity _Listener;
		/// <summary>
		/// Read when a holder is created and when it is attached, never on bind; the default of 0
		/// highlights the first row.
		/// </summary>
		public int ToBeSelectedPosition = 0;
		/// <summary>
		/// Pixel size of one indent level; 0 means not yet computed, and it is filled from display
		/// metrics on the first nested row bound.
		/// </summary>
		private int _PageIconIndent;

		public PrototypeSitemapAdapter(Sitemap map, PrototypeWebViewActivity listener)
		{
			_AxPages = SitemapManager.FlattenSitemap(map);
			_Dataset = _AxPages.Select((page) => { return page.Page.PageName; }).ToArray();
			_Listener = listener;
		}

		public override int GetItemViewType(int position)
		{
			// A distinct view type per position means RecyclerView only recycles a holder back
			// into the same position, which the Handled early return and the Id field depend on.
			return position;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.sitemap_item, parent, false);
			var tile = v.FindViewById<RelativeLayout>(Resource.Id.sitemap_row);
			var nestIcon = v.FindViewById<ImageView>(Resource.Id.nestIcon);
			var textView = v.FindViewById<TextView>(Resource.Id.sitemap_row_text);

			if (ToBeSelectedPosition == viewType)
			{
				textView.SetTextColor(SelectedHighLight);
			}

			return new PageViewHolder(tile, nestIcon, textView, viewType);
		}

		private Color SelectedHighLight => AndroidController.GetColor(_Listener, Resource.Color.colorSelected);

		public override void OnBindViewHolder(RecyclerView.ViewHolder holderRaw, int position)
		{
			var holder = (PageViewHolder)holderRaw;
			// The holder already shows this position's data, so binding it again would stack more
			// click handlers and indent.
			if (holder.Handled)
			{
				return;
			}

			holder.TextView.Text = _Dataset[position];

			// Folder rows never get a listener and pass this check, but the Handled flag already
			// stops them being filled twice.
			if (!holder.RelativeLayout.HasOnClickListeners)
			{
				var axPage = _AxPages[position];
				// Push the nested page icon to the left
                if (axPage.Depth != 0)
                {
	                // At a density of 2.0, 30 dip becomes 60 px, so a depth-2 row gets 120 px
	                // added to its icon's left margin.
	                if(_PageIconIndent == 0)
						_PageIconIndent = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, INDENT_MULTIPLIER * 10, holder.ImageView.Resources.DisplayMetrics);
					var layoutParams = holder.ImageView.LayoutParameters as ViewGroup.MarginLayoutParams;
					if (layoutParams != null)
					{
						// Adds to the margin from the layout rather than replacing it, so this
						// must run only once per holder.
						layoutParams.LeftMargin += axPage.Depth * _PageIconIndent;
					}
                }

				// Flow and wireframe rows are clickable; folder rows get an icon but no handler,
				// and any other page type gets neither.
				switch (axPage.Page.PageType)
				{
					case PageType.Flow:
						holder.ImageView.SetImageResource(Resource.Drawable.sitemap_flow);
						holder.RelativeLayout.Click += (sender, args) =>
						{
							holder.TextView.SetTextColor(SelectedHighLight);
							// The position captured here stays correct because this holder is only
							// ever bound to this position.
							_Listener.OnClick((View)sender, position);
						};
						break;
					case PageType.Wireframe:
						holder.ImageView.SetImageResource(Resource.Drawable.sitemap_page);
						holder.RelativeLayout.Click += (sender, args) =>
						{
							holder.TextView.SetTextColor(SelectedHighLight);
							_Listener.OnClick((View)sender, position);
						};
						break;
					case PageType.Folder:
						holder.ImageView.SetImageResource(Resource.Drawable.sitemap_folder);
						break;
				}
			}
			holder.Handled = true;

		}

		public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            // Detached rows are reset to the unselectable_row background.
            base.OnViewDetachedFromWindow(holder);
			((PageViewHolder)holder).RelativeLayout.SetBackgroundResource(Resource.Drawable.unselectable_row);
        }

		public override void OnViewAttachedToWindow(Java.Lang.Object holder)
		{
			base.OnViewAttachedToWindow(holder);
			var viewHolder = (PageViewHolder)holder;
			// Recolours a reattached row if it is the selected position; rows that are not
			// selected keep whatever colour they had.
			if (ToBeSelectedPosition == viewHolder.Id)
			{
				viewHolder.TextView.SetTextColor(SelectedHighLight);
			}
		}

		public override int ItemCount => _Dataset.Length;

		public string GetUrl(int position, bool isCloud = true)
		{
			// Returns null for a position at or past the end instead of indexing out of range.
			if (position >= _Dataset.Count())
			{
				return null;
			}
			return _AxPages[position].Page.Url;
		}

		public string GetPageName(int position)
		{
			return _Dataset[position];
		}

		// Given an AxPage.Url, return the first position on the _AxPages list that it appears
		// Returns -1 if it doesn't exist
		public int GetUrlPosition(string url)
		{
			// Null or empty input returns -1 without scanning.
			if (string.IsNullOrEmpty(url))
			{
				return -1;
			}
			for (int i = 0; i < _AxPages.Count; i++)
			{
				// Culture-aware, case-insensitive comparison; with duplicate URLs the lowest
				// position wins.
				if (string.Equals(_AxPages[i].Page.Url, url, StringComparison.CurrentCultureIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Uses the same comparison as GetUrlPosition but returns the first matching page, or null
		/// if no page matches.
		/// </summary>
		public AxPage GetAxPageFromUrl(string url)
		{
			foreach (var axPageRow in _AxPages)
			{
				if (string.Equals(axPageRow.Page.Url, url, StringComparison.CurrentCultureIgnoreCase))
				{
					return axPageRow.Page;
				}
			}
			return null;
		}

		public void SetSelectedPosition(int position)
		{
			// Only stores the position; rows on screen change colour when they are next created or
			// reattached.
			ToBeSelectedPosition = position;
		}

		public int GetPositionFirstValidAxPage()
		{
			// Returns the first page that is not a folder, or -1 when the list is empty or holds
			// only folders.
			for (int i = 0; i < _AxPages.Count(); i++)
			{
				if (_AxPages[i].Page.PageType != PageType.Folder)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
