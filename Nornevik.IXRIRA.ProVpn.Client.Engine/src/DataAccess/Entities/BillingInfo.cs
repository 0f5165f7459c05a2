/*
 * Turns a text response of newline-separated "key:value" lines into billing notification fields.
 * The constructor splits the text into lines and splits each line at its first colon with
 * SplitOnFirstOccurence. It builds a key-to-value map from those pairs, then copies the known keys
 * into read-only properties. Unknown keys are ignored, and missing ones leave their property null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities
{
    public class BillingInfo
    {
        #region Public Properties

        public string Text { get; private set; }

        public string ImageUrl { get; private set; }

        public string TargetUrl { get; private set; }

        public string Error { get; private set; }

        public BillingNotificationType NotificationType { get; private set; }

        #endregion Public Properties

        public BillingInfo(string data)
        {
            if (data == null)
                throw Nornevik.Util.Error.ArgumentNull( "data" );
            Dictionary<string, string> collection;
            try
            {
                var parts = data.Split( new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries );

                // A line without a colon, or a key repeated on two lines, throws here and is
                // rethrown as a FormatException.
                collection = parts.Select( part => SplitOnFirstOccurence(part, ':')).ToDictionary( split => split[0], split => split[1] );
            }
            catch (Exception e)
            {
                throw new FormatException( "data", e );
            }

            Text = collection.ContainsKey( "BILL_text" ) ? collection["BILL_text"] : null;
            ImageUrl = collection.ContainsKey( "BILL_image" ) ? collection["BILL_image"] : null;
            TargetUrl = collection.ContainsKey( "BILL_target" ) ? collection["BILL_target"] : null;
            // This runs outside the try, so a non-numeric value throws from int.Parse directly;
            // for example "BILL_popup:2" gives AccountExpired, and an absent BILL_popup gives
            // None.
            NotificationType = collection.ContainsKey( "BILL_popup" ) ? (BillingNotificationType) int.Parse( collection["BILL_popup"] ) : BillingNotificationType.None;
            Error = collection.ContainsKey( "ERROR" ) ? collection["ERROR"] : null;
        }

        private string[] SplitOnFirstOccurence(string input, char delimiter)
        {
            if (string.IsNullOrEmpty(input))
                return null;

            // Only the first colon splits the line, so "a:b:c" yields key "a" and value "b:c".
            int firstOccurence = input.IndexOf(delimiter);

            if (firstOccurence != -1)
            {
                return new string[]
                {
                    input.Substring( 0, firstOccurence ),
                    input.Substring( firstOccurence + 1, input.Length - firstOccurence - 1),
                };
            }

            return null;
        }
    }
}
