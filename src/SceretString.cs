/*
 * Encrypts and decrypts strings with Rijndael (128-bit block) in ECB mode with PKCS7 padding. The
 * key is the 16-byte MD5 hash of the static key string's UTF-8 bytes. Ciphertext travels as
 * base64, so Decrypt(Encrypt(s)) returns s as long as key is unchanged.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class SceretString : MonoBehaviour {

	public static string key = "SECRET_KEY_PLACEHOLDER";
	
	public static string Encrypt(string toEncrypt) 
	{  
	        MD5 _md5_csp = new MD5CryptoServiceProvider();
	        byte[] keyArray = _md5_csp.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
	        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        	RijndaelManaged rDel = new RijndaelManaged();
        	rDel.Key = keyArray;
        	rDel.Mode = CipherMode.ECB;
        	rDel.Padding = PaddingMode.PKCS7;

        	ICryptoTransform cTransform = rDel.CreateEncryptor();
        	// ECB uses no IV, so the same input always gives the same output. Padding rounds up to
        	// whole 16-byte blocks, so 5 bytes become 16 bytes (24 base64 characters), and 16
        	// bytes become 32.
        	byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        	return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    	}
          
	public static string Decrypt(string toDecrypt) 
	{
        	MD5 _md5_csp = new MD5CryptoServiceProvider();
        	byte[] keyArray = _md5_csp.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
        
		byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
        
		RijndaelManaged rDel = new RijndaelManaged();
        	rDel.Key = keyArray;
        	rDel.Mode = CipherMode.ECB;
        	rDel.Padding = PaddingMode.PKCS7;

        	ICryptoTransform cTransform = rDel.CreateDecryptor();
        	// Text not encrypted under the current key usually fails padding removal and throws
        	// CryptographicException. Invalid base64 throws FormatException earlier.
        	byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        	return Encoding.UTF8.GetString(resultArray);
    	}
}
