using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// The bundles on sale; null until the server or the store has sent them.
    /// </summary>
    public class BundleModel : Model
    {
        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;

        public IList<Bundle> bundles { get; private set; }

        public BundleModel(IQFront aIQ) : base(aIQ) { }

        public void SetBundles(IList<Bundle> aBundles)
        {
            bundles = aBundles;

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        /// <summary>
        /// Returns null when no bundle has that id.
        /// </summary>
        public Bundle GetBundle(string aID)
        {
            if (bundles == null)
            {
                return null;
            }

            foreach (Bundle bundle in bundles)
            {
                if (bundle.id == aID)
                {
                    return bundle;
                }
            }
            return null;
        }
    }
}
