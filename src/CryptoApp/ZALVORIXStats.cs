using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;


namespace CryptoApp
{
	/// <summary>
	/// Builds a JSON body, encrypts it with the embedded RSA public key and posts it as base64
	/// text.
	/// </summary>
	public static class ZALVORIXStats
	{
		
		#region private members 	
		/// <summary>
		/// Only sizes the provider in Encrypt; the key imported from XML replaces it, so the blob's
		/// own modulus decides the limits.
		/// </summary>
		private const int keySize = 1024;
		#endregion
		#region Fields
		private static string debugResponse;
		private static string statsURL = "http://stats.example/stats/";

		private static string publicToken = "BgIAAACkAABSU0ExABAAAAEAAQCX3OaPplAlaTxTdNqlKoqPWkucN6i2WpPc++GjzqmlRlH6x9GSg5rBVc33nfWu3QC1OxDSPA1ZMBi1vkbKNEiGGde8uB1dhPrjDR14RuCwTj6vxm2MmQ3Mj4TDEpoRA+cXYL9vjtbxYTSyVVTtNuIFTiJQ3BF7C/0X1PxtrpKsiN72yNwACrbIKLXSUhNQzrYRPP1qJsBopWxh2eSaR04cw3ZiFu5V0wCpx+unDWxUX8NLe98/MGnJt0gf9GrVy+iF2uN7EP9XA6NpjNgnbnNR9k5DBNkb0TP+vmXRe8vmwMdC5tvvgYKZ7k2ArJ9ThODe2IAhZKoJY0ENRdUSn/AZr2AVU55Xfp1ZVXLBhcFjV89hzslUueqKrA9ZVa7oHqSJrO5k0uFMxgK0N5N0XfJ+maUUQYEdFHXg0XQSzeWcqbxYFigevZqFr2MPg9C/KNTAmxlKVLT+dJhW0UHKE1RM9g2LXzR2mvyfnv9QENBl97r3uoX/yPKASrQNQswyVydn3p0F+T/BpL/1CNVDGmWzhw0aqSj6Fx0Dx3KRKxFy98W4k7aMsUXRxtAW+jqxRzpi7OAun7V0nr+mJCmhXlIfJ1OIvf1fnijJiv7ezpeqc7EgzvPBzoQwb4wYXm6ebKZC6Zifav/3RQw7IndxWeC24gR/Jx9uzOsDdjwdIqW9qg==";
		#endregion
	
	
		/// <summary>
		/// sends post request with document body
		/// </summary>
		/// <returns>document text</returns>
		/// <param name="url">url of the post request</param>
		/// <param name="queryData">document body</param>
		public static WWW POST(string url, string queryData)
		{
			WWWForm form = new WWWForm();
			// The server reads the payload from the form field named "q".
			form.AddField("q", queryData);
			// The request starts here and is returned unawaited; sendStats ignores it, so nothing
			// sets debugResponse.
			return new WWW(url, form);
		}


		//get debug message for web server response
		public static string GetReponse()
		{
			return debugResponse;
		}


		/// <summary>
		/// method for sending stats (wrapper)
		/// Example: sendStats("table1",{{"name","thebestName"},{"guid","AAAAA-BBBB"}});
		/// </summary>
		/// <param name="tableName">Table name (java)</param>
		/// <param name="dataDico">Immutable dictionnary of key value</param>
		public static void sendStats(string tableName, Dictionary <string, string> dataDico)
		{//sends to table with name tablename
			
			//Build the request
			// result contains the JSON built thanks to the dictonnary
			string result = string.Empty;
			result += "{";//Starting the JSON
			// Values are escaped as JSON strings; the table name and keys, fixed in the code, go in
			// as they are.
			result += "\"__type__\": \"" + tableName + "\"";
			foreach (KeyValuePair<string, string> entry in dataDico) {
				result += "," + Environment.NewLine;
				result += "\"" +entry.Key+ "\": \"" +System.Web.HttpUtility.JavaScriptStringEncode(entry.Value)+ "\"";
			}
			result += "}";//Ending the JSON

			//encrypt the json
			// RSA with PKCS#1 v1.5 padding takes at most modulus bytes minus 11 in one block, e.g.
			// 117 bytes for a 1024-bit key; a longer UTF-8 JSON makes Encrypt throw.
			string strEncryptedText = EncryptText(result, keySize, getPubKey());
		
			//send to server
			POST (statsURL, strEncryptedText);
		
		}


		public static string getPubKey(){
			// Turns the base64 CSP blob into XML so Encrypt can load it with FromXmlString.
			using (var rsa = new RSACryptoServiceProvider())
			{
				byte[] publicKeyBytes = Convert.FromBase64String(publicToken);
				
				rsa.ImportCspBlob(publicKeyBytes);
				
				return rsa.ToXmlString(false); // false => export public key only.
			}
			
		}

		/// <summary>
		/// Encrypts the text.
		/// </summary>
		static string EncryptText(string text, int keySize,  string publicKeyXml)
		{
			byte[] encrypted = Encrypt(Encoding.UTF8.GetBytes(text), keySize, publicKeyXml );
			
			return Convert.ToBase64String(encrypted);
		}
		static byte[] Encrypt(byte[] data, int keySize, string publicKeyXml)
		{
			using (var rsaCryptoService = new RSACryptoServiceProvider(keySize))
			{
				rsaCryptoService.FromXmlString(publicKeyXml);
				
				// PKCS#1 v1.5 padding, so the server must decrypt without OAEP.
				return rsaCryptoService.Encrypt(data, false); // false => no OAEP
			}
		}

	}

}
