using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

namespace Desktop
{
	public class Security
	{
		/// <summary>
		/// Replaces the first element named ElementToEncrypt with an EncryptedData element holding
		/// its ciphertext, under a fresh AES-256 key that is itself RSA-encrypted and tagged with
		/// KeyName.
		/// </summary>
		public static void Encrypt(XmlDocument Doc, string ElementToEncrypt, string EncryptionElementID, RSA Alg, string KeyName)
		{
			// Check the arguments.  
			if (Doc == null)
				throw new ArgumentNullException("Doc");
			if (ElementToEncrypt == null)
				throw new ArgumentNullException("ElementToEncrypt");
			if (EncryptionElementID == null)
				throw new ArgumentNullException("EncryptionElementID");
			if (Alg == null)
				throw new ArgumentNullException("Alg");
			if (KeyName == null)
				throw new ArgumentNullException("KeyName");

			//////////////////////////////////////////////////
			// Find the specified element in the XmlDocument.
			//////////////////////////////////////////////////
			XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementToEncrypt)[0] as XmlElement;

			// Throw an XmlException if the element was not found.
			if (elementToEncrypt == null)
			{
				throw new XmlException("The specified element was not found");

			}

			RijndaelManaged sessionKey = null;

			//////////////////////////////////////////////////
			// Create a new instance of the EncryptedXml class 
			// and use it to encrypt the XmlElement with the 
			// a new random symmetric key.
			//////////////////////////////////////////////////

			try
			{

				// Create a 256 bit Rijndael key.
				sessionKey = new RijndaelManaged();
				// Must stay 256 to match XmlEncAES256Url declared below, or the receiver will use
				// the wrong algorithm.
				sessionKey.KeySize = 256;

				EncryptedXml eXml = new EncryptedXml();

				// false encrypts the whole element, not just its content; ReplaceElement below
				// must use the same flag.
				byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, sessionKey, false);

				////////////////////////////////////////////////
				// Construct an EncryptedData object and populate
				// it with the desired encryption information.
				////////////////////////////////////////////////


				EncryptedData edElement = new EncryptedData();
				edElement.Type = EncryptedXml.XmlEncElementUrl;
				// The DataReference URI below is "#" plus this Id, so both must come from
				// EncryptionElementID.
				edElement.Id = EncryptionElementID;

				// Create an EncryptionMethod element so that the 
				// receiver knows which algorithm to use for decryption.

				string encryptionMethod = EncryptedXml.XmlEncAES256Url;


				edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);

				///////////////////////////////////////////////////////
				// Encrypt the session key and add it to an 
				// EncryptedKey element.
				///////////////////////////////////////////////////////

				EncryptedKey ek = new EncryptedKey();

				// false selects PKCS#1 v1.5 padding, which is what XmlEncRSA15Url declares.
				byte[] encryptedKey = EncryptedXml.EncryptKey(sessionKey.Key, Alg, false);

				ek.CipherData = new CipherData(encryptedKey);

				ek.EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSA15Url);

				/////////////////////////////////////////////////////////
				// Set the KeyInfo element to specify the
				// name of the RSA key.
				/////////////////////////////////////////////////////////

				// Create a new DataReference element
				// for the KeyInfo element.

				DataReference dRef = new DataReference();
				// Specify the EncryptedData URL. 
				dRef.Uri = "#" + EncryptionElementID;
				// Add the DataReference to the EncryptedKey.

				ek.AddReference(dRef);

				// Add the encrypted key to the 
				// EncryptedData object.

				edElement.KeyInfo.AddClause(new KeyInfoEncryptedKey(ek));
				//////////////////////////////////////////////////
				// Include the name of the key that can decrypt the session
				// key (private name of the recipient key). 
				//////////////////////////////////////////////////

				KeyInfoName kin = new KeyInfoName();
				kin.Value = KeyName;

				// Decrypt finds the RSA key by this name, so it must equal the KeyName passed
				// there.
				ek.KeyInfo.AddClause(kin);

				//////////////////////////////////////////////////
				// Add the encrypted XmlElement to the EncryptedData 
				// object.
				//////////////////////////////////////////////////

				edElement.CipherData.CipherValue = encryptedElement;

				//////////////////////////////////////////////////
				// Replace the element from the original XmlDocument
				// object with the EncryptedData element.
				//////////////////////////////////////////////////
				EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);
			}
			catch (Exception e)
			{
				// rethrow
				throw e;
			}
			finally
			{
				//////////////////////////////////////////////////
				// Clear the RijndaelManaged object.
				//////////////////////////////////////////////////
				if (sessionKey != null)
					sessionKey.Clear();
			}
		}

		/// <summary>
		/// Decrypts the encrypted elements in Doc in place, using Alg for any encrypted key that
		/// names KeyName.
		/// </summary>
		public static void Decrypt(XmlDocument Doc, RSA Alg, String KeyName)
		{
			// Check the arguments.  
			if (Doc == null)
			{
				throw new ArgumentNullException("Doc");
			}
			if (Alg == null)
			{
				throw new ArgumentNullException("Alg");
			}
			if (KeyName == null)
			{
				throw new ArgumentNullException("KeyName");
			}

			// Create a new EncryptedXml object.
			EncryptedXml exml = new EncryptedXml(Doc);


			// Add a key-name mapping.
			// This method can only decrypt documents
			// that present the specified key name.
			exml.AddKeyNameMapping(KeyName, Alg);

			// Decrypt the element.
			exml.DecryptDocument();

		}// end Decrypt. 

	}
}
