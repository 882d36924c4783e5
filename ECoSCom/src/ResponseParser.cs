/*
 * Turns response lines into TcpMessageResponse name/value pairs: text before a bracket is the
 * name, text inside it the value, and everything up to the first space is dropped from the name.
 */
using System;
using System.Collections;
using ECoSCom.TCP;

namespace ECoSCom
{
	/// <summary>
	/// Class for response parsing.
	/// </summary>
	public class ResponseParser
	{
		#region Methodes

		public static ArrayList ParseResponses(string[] responses)
		{
			ArrayList ret = new ArrayList();
		
			int x;
			int z;

			string name;
			string value;

			foreach(string response in responses)
			{
				if ((x = response.IndexOf("[")) > -1)
				{
					name = response.Substring(0, x);
					
					value = response.Substring(x+1);

					if ((x = value.IndexOf("]")) > -1)
					{
						value = value.Substring(0, x);
					}

					// Quoted values stay whole; otherwise the part before the first comma joins
					// the name, e.g. "cv[3, 7]" gives name "cv[3]" and value "7".
					if (value.StartsWith("\"") && value.EndsWith("\""))
					{
					}
					else if ((z = value.IndexOf(",")) > -1)
					{
						name = string.Format("{0}[{1}]", name, value.Substring(0, z));
						value = value.Substring(z+1).Trim();					
					}
				}
				else
				{
					name = response;
					value = null;
				}
			
				if ((x = name.IndexOf(" ")) > -1)
				{
					name = name.Substring(x+1);
				}
				
				ret.Add(new TcpMessageResponse(name, value));
			}

			return ret;
		}
		#endregion

		#region Construktor

		public ResponseParser()
		{
		}

		#endregion
	}
}
