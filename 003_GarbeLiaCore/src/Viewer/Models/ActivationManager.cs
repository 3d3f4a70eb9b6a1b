/*
 * Maps activation ID strings to EbookFormatCapability sets, which say which ebook formats may be
 * opened. Activate looks up an ID in the fixed table. On a hit, it publishes that set globally
 * through EbookFormatCapabilityProvider.Capability. An unknown or null ID changes nothing and
 * returns false. IsTrial is a separate check: it only compares an ID with the trial ID and neither
 * reads the table nor touches the capability.
 */
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
    class ActivationManager
    {
        /// <summary>
        /// This ID is not a key of ActivationIdList, so Activate returns false for it.
        /// </summary>
        const string TrialId = "TRIAL-ACTIVATION-ID-PLACEHOLDER";

		/// <summary>
		/// Several keys carry identical flags; for example, three entries turn off Pdf and HyC but
		/// keep DotBook, Xmdf, Epub and Omf. DotBook is true in every entry, and Text is true only
		/// in the first.
		/// </summary>
		static readonly Dictionary<string, EbookFormatCapability> ActivationIdList = new Dictionary<string, EbookFormatCapability>
		{
			{	"ACTIVATION-ID-PLACEHOLDER-01",	/* for Garbelia FX-51 all */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=true, HyC=true, Epub=true, Omf=true, Text=true}	},
			{	"ACTIVATION-ID-PLACEHOLDER-02",	/* for Garbelia FX-51 text disabled */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=true, HyC=true, Epub=true, Omf=true, Text=false} },
			{	"ACTIVATION-ID-PLACEHOLDER-03",	/* for Garbelia FX-51 hybc disabled */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=true, HyC=false, Epub=true, Omf=true, Text=false}},
			{	"ACTIVATION-ID-PLACEHOLDER-04",	/* for Garbelia FX-51 pdf disabled */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=false, HyC=true, Epub=true, Omf=true, Text=false}},
			{	"ACTIVATION-ID-PLACEHOLDER-05",	/* for Garbelia FX-51 pdf,hybc disabled */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=false, HyC=false, Epub=true, Omf=true, Text=false}},
			{	"ACTIVATION-ID-PLACEHOLDER-06",
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=false, HyC=false, Epub=true, Omf=true, Text=false}},
			{	"ACTIVATION-ID-PLACEHOLDER-07",
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=false, HyC=false, Epub=true, Omf=true, Text=false}},

			{	"ACTIVATION-ID-PLACEHOLDER-08",	/* for Garbelia PC シリーズ */
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=true, HyC=true, Epub=true, Omf=true, Text=false}},

			{	"ACTIVATION-ID-PLACEHOLDER-09",
				new EbookFormatCapability {DotBook=true, Xmdf=true, Pdf=false, HyC=true, Epub=false, Omf=true, Text=false} },

			{   "ACTIVATION-ID-PLACEHOLDER-10", /* for GarbeLia xE Bundle (推奨環境の確認のみ) */
				new EbookFormatCapability { DotBook = true, Xmdf = false, Pdf = false, HyC = false, Epub = false, Omf = false, Text =false } },

			{   "ACTIVATION-ID-PLACEHOLDER-11",
				new EbookFormatCapability { DotBook = true, Xmdf = true, Pdf = false, HyC = true, Epub = true, Omf =true, Text =false } },

			{   "ACTIVATION-ID-PLACEHOLDER-12",
				new EbookFormatCapability { DotBook = true, Xmdf = true, Pdf = false, HyC = true, Epub = true, Omf =true, Text =false } },

			{   "ACTIVATION-ID-PLACEHOLDER-13", /* for solution BD (Ebook) */
				new EbookFormatCapability { DotBook = true, Xmdf = false, Pdf = false, HyC = false, Epub = true, Omf =true, Text =false } },
		};

        public static bool Activate(string activationId)
        {
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (activationId == null || !ActivationIdList.TryGetValue(activationId, out var capability))
            {
                return false;
            }

			// The table's own instance is stored, so any later change made through the provider
			// also alters the table entry.
			EbookFormatCapabilityProvider.Capability = capability;
            return true;
        }

        public static bool IsTrial(string activationId)
        {
            return (activationId == ActivationManager.TrialId);
        }
    }
}
