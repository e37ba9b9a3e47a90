/*
 * Validates and formats values typed into the UI: money amounts, non-negative integers and floats,
 * and page-range strings such as "1-4,7". Each overload that takes a TextBox reads its Text, runs
 * the matching string validator and passes the message to the ErrorProvider. An empty message
 * there clears any earlier error. ExtraInfoValidate chooses the validator from the page
 * restriction type.
 */
using System;
using System.Windows.Forms;
using Norvolix.Net;
using Desktop.Properties;

namespace Desktop
{
	/// <summary>
	/// Input formatting and validation helpers for the UI.
	/// </summary>
	public class UIFormat
	{
		/// <summary>
		/// formats the given value as money
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		public static string ToMoney(float v)
		{
			// Zero prints as "0" rather than "0.00"; other values get two decimals, so 7.5 gives
			// "7.50".
			return v != 0.0f ? string.Format("{0:0.00}", v) : "0";
		}

		/// <summary>
		/// Validates for "1 - 5, 8", or "1,2,3,4,5"
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static bool PageRangeValidate(string input, out string errMessage)
		{
			bool ok = true;
			errMessage = string.Empty;

			// Empty pieces are dropped, so "1,,3" passes and an empty input has no elements and
			// returns true.
			string[] elems = input.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string s in elems)
			{
				if( !s.Contains("-") )
				{
					int i;
					ok = NonNegativeIntValidate(s, out i, out errMessage);
				}
				else
				{

					// A lone "-5" or "3-" leaves one piece and "1-2-3" leaves three, so all are
					// rejected here.
					string[] toFromElems = s.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
					if(toFromElems.Length != 2 )
					{
						ok = false;
						break;
					}

					int val1 = 0;
					int val2 = 0;
					ok = NonNegativeIntValidate(toFromElems[0], out val1, out errMessage);
					ok = ok && NonNegativeIntValidate(toFromElems[1], out val2, out errMessage);

					//ensure (int32)val1 is < (int32)val2
					if( ok )
					{
						// Ranges must strictly ascend: "4-1" and "3-3" both fail.
						ok = (val1 < val2);
					}
				}

				if( !ok )
				{
					break;
				}
			}

			if( !ok )
			{
				// Any failure replaces the specific message from NonNegativeIntValidate with this
				// example text.
				errMessage = "Please enter a valid string. e.g. \"1,3\", or \"1-4,7,8\"";
			}
			return ok;
		}

		public static bool NonNegativeIntValidate(string input, out int i, out string errMessage)
		{
			//int values
			i = 0;
			bool neg = false;
			bool ok = int.TryParse(input, out i);
			// TryParse leaves i at 0 on failure, so only a parsed negative sets neg; zero passes.
			if( i < 0 )
			{
				neg = true;
				ok = false;
			}
			
			if(ok)
			{
				errMessage = string.Empty;
			}
			else
			{
				errMessage = neg ? "No negative values please" : "Please enter a positive integer like 5 or 11";
			}

			return ok;
		}

		public static bool NonNegativeFloat(string input, out float val, out string errMessage)
		{
			//float values
			bool ok = float.TryParse(input, out val);
			if( !ok)
			{
				errMessage = "Please enter a dollar amount like 7.99";
			}
			else if( val < 0.0)
			{
				errMessage = "No negative values please";
				ok = false;
			}
			else
			{
				errMessage = string.Empty;
			}
			return ok;
		}

		public static bool NonNegativeFloat(TextBox tb, ErrorProvider errorProvider)
		{
			string errMessage;
			float val;
			bool ok = NonNegativeFloat(tb.Text, out val, out errMessage);
			// On success errMessage is empty, which clears the error shown beside the box.
			errorProvider.SetError(tb, errMessage);
			return ok;
		}

		public static bool ExtraInfoValidate( string input, PageRestrictionTypes previewOption, out string errMessage )
		{
			bool ok = true;
			errMessage = string.Empty;

			// test extra values if using option
			int extraVal;
			switch( previewOption )
			{
				case PageRestrictionTypes.CustomTillPageN:
				case PageRestrictionTypes.CustomOnlyPageSet:
					ok = NonNegativeIntValidate(input, out extraVal, out errMessage);
					break;
				case PageRestrictionTypes.CustomPageRange:
					ok = PageRangeValidate(input, out errMessage);
					break;
				// Other restriction types need no extra input, so they always pass.
				default:
					break;
			}

			return ok;
		}

		public static bool ExtraInfoValidate( TextBox tb, PageRestrictionTypes previewOption, ErrorProvider errorProvider )
		{
			string errMessage;
			bool ok = ExtraInfoValidate( tb.Text, previewOption, out errMessage );
			errorProvider.SetError(tb, errMessage); 
			return ok;
		}

		public UIFormat()
		{
		}
	}
}
