using System;
using System.Text;
using System.Text.RegularExpressions;

namespace NLSClassLibrary
{
    public class ClassNLS
	{
		private Decoder mDecoder;
		private int mCodePage = 0;

		//default codepage = eng
		public ClassNLS()
		{
			Default();
		}
		//create specified lang.
		public ClassNLS( string lngcode )
		{
			Change( lngcode );
		}
		//create specified code page.
		public ClassNLS( int codepage )
		{
			Change( codepage );
		}

		//change to default codepage = eng
		public void Default()
		{
			Change( 1252 );
		}

		//change codepage
		public bool Change(int codepage)
		{
			bool sta = true;

			// mCodePage starts at 0, so the first Change always builds a decoder; repeating the
			// current page keeps the old decoder and its pending bytes.
			if( mCodePage != codepage )
			{
				try
				{
					// On failure mDecoder and mCodePage keep their previous values.
					mDecoder = Encoding.GetEncoding( codepage ).GetDecoder();
					mCodePage = codepage;
				}
				catch( Exception e )
				{
					Console.WriteLine( "Code page not supported?\r\n" + e.Message );
					sta = false;
				}
			}
			return sta;
		}

		//current codepage
		public int codepage{ get{ return mCodePage; } }

		//change codepage from lngcode
		public bool Change(string lngcode)
		{
			int codepage;

			//lower
			String low = lngcode.ToLower();

			//case lang
			if( low == "jp" )	{ codepage = 932; }								//Shift-JIS
			else
				if( low == "cn" ){ codepage = 936; }							//gb2312
			else
				if( low == "utf-8" )	{ codepage = 65001; }					//UTF-8
			else
				if( low == "utf-16" )	{ codepage = 1200; }					//UTF-16
			else
			{
				//english...other
				codepage = 1252;												//Windows-1252
				// Only positive decimal digits with optional leading zeros count as a code page,
				// e.g. "0932" gives 932; "0" and "-1" stay 1252.
				Regex reg = new Regex("^0*[1-9][0-9]*$");
				// Too many digits for an int also stays 1252.
				if( reg.IsMatch(lngcode) && int.TryParse(lngcode, out int digits) )
				{
					codepage = digits;
				}
			}

			//change to lang
			return Change( codepage );
		}

		//get input byte[] to string
		public string GetChars(byte[] input)
		{
			string buf = "";

			//get string
			try
			{
				//get count
				int count = mDecoder.GetCharCount( input, 0, input.Length, false );

				//have characters?
				if( count > 0 )
				{
					//get buffer
					char[] chars = new char[count];
					// flush is false, so a multi-byte sequence split at the end of input stays in
					// the decoder and is completed by the next call; results for one stream depend
					// on call order.
					mDecoder.GetChars( input, 0, input.Length, chars, 0, false );

					//to string
					foreach( char c in chars )
					{
						buf += string.Format( "{0}" , c );
					}
				}
				else
				{
					// A lone lead byte gives no character yet; the decoder keeps it for the next call.
					mDecoder.GetChars( input, 0, input.Length, new char[0], 0, false );
				}
			}
			catch( Exception e )
			{
				// A failed decode returns an empty string instead of throwing.
				Console.WriteLine( "Decode fail\r\n" + e.Message );
			}
			return buf;
		}

	}
}
