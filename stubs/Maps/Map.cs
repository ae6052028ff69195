// Stand-in for Xamarin.Forms.Maps: Map, the view the app derives NORROVIO.Controls.MapControl
// from (base() and base(mapSpan)); MapControl adds, removes and clears its Pins and calls
// MoveToRegion when its bound region or position changes. No renderer draws it, so the region
// moved to becomes the VisibleRegion straight away.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        private readonly ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();
        private MapSpan _visibleRegion;

        public Map()
        {
        }

        public Map(MapSpan region)
        {
            MoveToRegion(region);
        }

        /// <summary>The pins on the map (an ObservableCollection&lt;Pin&gt;).</summary>
        public IList<Pin> Pins => _pins;

        /// <summary>The region the map shows; changed by MoveToRegion.</summary>
        public MapSpan VisibleRegion
        {
            get => _visibleRegion;
            private set
            {
                _visibleRegion = value;
                OnPropertyChanged(nameof(VisibleRegion));
            }
        }

        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null)
                throw new ArgumentNullException(nameof(mapSpan));
            VisibleRegion = mapSpan;
        }
    }
}
