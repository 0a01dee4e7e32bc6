// Stands in for Android.Views and Android.Widget of Xamarin.Android (Mono.Android): an inflated layout and the
// views found in it. Nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class View : Java.Lang.Object
    {
        readonly Dictionary<int, View> _views = new Dictionary<int, View>();

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewStates Visibility { get; set; }

        /// <summary>The view of that id in this view's layout; its layout file is not read, so it is made on first use.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            if (!_views.TryGetValue(id, out var view))
                _views[id] = view = (T)Activator.CreateInstance(typeof(T), Context);
            return (T)view;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root) => new ViewGroup(_context);
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Android.Content.Context context) : base(context)
        {
        }
    }
}
