/*
 * Builds string keys from an id, a command name and parameters by concatenating them and dropping
 * commas; one variant also strips the value inside brackets.
 */
using System;

namespace ECoSCom
{
	public class RequestKey
	{
		#region Methodes


		public static string GetKey(int id, string command, string[] parameters)
		{
			string key = "";

			key = key + id.ToString() + command;
					
			foreach(string parameter in parameters)
			{
				key += parameter.Replace(",", "");
			}

			return key;
		}

		public static string GetKeyWithoutValue(int id, string command, string[] parameters)
		{
			string key = "";

			key = key + id.ToString() + command;

			string param;
				
			int x;
			int y;

			foreach(string parameter in parameters)
			{
				param = parameter;

				// Example: "name[3,5]" becomes "name[3]" via the comma cut, and "name[5]" becomes
				// "name[]"; any remaining commas are then removed.
				if ((x = param.IndexOf("[")) > -1)
				{

					if ((y = param.IndexOf(",")) > -1)
					{
						param = param.Substring(0, y) + param.Substring(param.IndexOf("]"));
					}
					else
					{
						param = param.Substring(0, x+1) + param.Substring(param.IndexOf("]"));
					}
				}

				key += param.Replace(",", "");
			}

			return key;
		}

		#endregion

		#region Construktor

		public RequestKey()
		{
		}

		#endregion
	}
}
