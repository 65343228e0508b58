/*
 * Checks base64 SHA-1 RSA signatures against one public key. The constructor converts a base64 key
 * into .NET RSAParameters once, and each Verify call imports them into a new provider.
 */
using UnityEngine;

using System;
using System.Text;
using System.Security.Cryptography;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;

public class GoogleSignatureVerify
{
	private RSAParameters _rsaKeyInfo;

	//Construtor
	public GoogleSignatureVerify(string GooglePublicKey)
	{

		var GoogleParams = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(GooglePublicKey));

		//set up the other required params for the .NET implementatino
		byte[] Exponent = GoogleParams.Exponent.ToByteArray();
		// ToByteArray gives signed big-endian bytes, so a modulus with its top bit set carries a
		// leading 0x00. A 2048-bit modulus comes back as 257 bytes and is trimmed below to the 256
		// unsigned bytes RSAParameters expects.
		byte[] Modulus = GoogleParams.Modulus.ToByteArray();

		//We can have extra Padding on the Modulus so we need to trim it off
		var PaddingLength = 0;
		for (int i=0; i<Modulus.Length; i++)
		{
			if (Modulus[i] == 0) 
				PaddingLength++;
			else 
				break;
		}

		byte[] TrimmedModulus = new byte[Modulus.Length - PaddingLength];
		Array.Copy(Modulus, PaddingLength, TrimmedModulus, 0, Modulus.Length - PaddingLength);

		_rsaKeyInfo = new RSAParameters {
			Exponent = Exponent,
			Modulus = TrimmedModulus
		}; 

	}

	public bool Verify(string Message, string Signature)
	{
		
		using(var Verifier = new RSACryptoServiceProvider())
		{

			Verifier.ImportParameters(_rsaKeyInfo);
			
			// The message is encoded as ASCII, so any non-ASCII character becomes '?' before
			// hashing. A malformed signature string makes Convert.FromBase64String throw rather
			// than return false.
			return Verifier.VerifyData(Encoding.ASCII.GetBytes(Message), "SHA1", Convert.FromBase64String(Signature));    
		}
	}
}
