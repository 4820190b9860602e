using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Newtonsoft.Json;

namespace UXDivers.Norvivo.Shared.Licensing
{
	/// <summary>
	/// Handles kit licenses.
	/// </summary>
	internal class LicenseManager
	{
		/// <summary>
		/// Set only after a license passes every check, and reset if LicenseVerifier.Initialize
		/// throws.
		/// </summary>
		private static bool Initialized;
		private static bool UIKitLicensed;
		//used to keep track of licensed features
		private static License.Feature[] Features;
		/// <summary>
		/// If license validation failed (further validations are not allowed).
		/// </summary>
		private static bool Failed;

		private Activity _activity;

		/// <summary>
		/// Veirifies if the license has been initialized
		/// </summary>
		internal static void VerifyInitialized()
		{
			// Inside the previewer the check passes silently, because the previewer loads UIKit
			// before any license is initialized.
			if (!Initialized)
			{
				//Previewer loads UIKit before License
				//Use special indicator for previewer so that no exception
				//gets thrown here. Calling Init again will result in license
				//already being validated exception.
				//This workaround is needed because UIKit does not contain
				//any other License validated references
				if (IsInsidePreviewer())
				{
					return;
				}
				throw LicenseVerifier.CreateKitNotInitializedException();
			}
		}

		/// <summary>
		/// Veirifies if the license has been initialized and UIKit has been licensed
		/// </summary>
		internal static void VerifyUIKitInitialized()
		{
			if (!Initialized)
			{
				//See VerifyInitialized:
				if (IsInsidePreviewer())
				{
					return;
				}
				throw LicenseVerifier.CreateKitNotInitializedException();
			}
			// Checked only after Initialized, so an uninitialized kit reports that case rather
			// than a missing UIKit feature.
			if (!UIKitLicensed)
				throw new LicenseException("Usage of the UIKit is not included in the license.");
		}

		/// <summary>
		/// Veirifies if the license has been initialized and the control <paramref name="name"/> has been licensed
		/// </summary>
		internal static void VerifyControl(string name)
		{			
			if (!Initialized)
			{
				//See VerifyInitialized:
				if (IsInsidePreviewer())
				{
					return;
				}
				throw LicenseVerifier.CreateKitNotInitializedException();
			}
			
			bool controlLicensed = false;
			// Features stays null until a successful Init, so any control is rejected until then;
			// the match on the control name is exact and case-sensitive.
			if (Features != null)
			{
				for (int i = 0; i < Features.Length ; i++)
				{
					
					var controlFeature = Features[i] as License.ControlFeature;
					if (controlFeature != null && controlFeature.ControlName == name)
					{
						controlLicensed = true;
						break;			
					}				
				}
			}
			if (!controlLicensed)
				throw new LicenseException($"Feature '{name}' is not included in the provided license.");
		}

		/// <summary>
		/// Initializes the license verification
		/// </summary>
		/// <param name="license">License contents</param>
		/// <returns>Whether license is valid. If it is, <paramref name="cause"/> will be null.</returns>
		internal static bool Init(Activity activity, string license, out string cause)
		{
			cause = null;

			// Only a license that fails the signature, decryption or content check sets Failed;
			// later failures such as a wrong app name or an expiry leave it unset, so Init can be
			// called again.
			if (Failed)
			{
				cause = "Multiple validations not allowed.";
				return false;
			}

			var verifier = new LicenseManager(activity);
			License licObject;
			if (verifier.ValidateLicence(license, out licObject, out cause))
			{
				var features = licObject.Features;

				License.UIKitFeature uikitFeature = null;
				var appBoundFeatures = default(string);
				var boundToApp = false;
				
				// Only one UIKit feature may appear. Names of features bound to the app are
				// gathered as a comma-separated list, e.g. "A, B", for the error message.
				for (var i = 0; i < features.Length; i++)
				{
					var feature = features[i];
					
					var uikitFeat = feature as License.UIKitFeature;
					if (uikitFeat != null)
					{
						if (uikitFeature == null)
						{
							uikitFeature = uikitFeat;
						}
						else
						{
							cause = "Multiple Apps not supported.";
							return false;
						}
					}
					
					if (feature.BoundToApp)
					{
						boundToApp = true;
						if (appBoundFeatures != null)
							appBoundFeatures += ", ";
						appBoundFeatures += feature.Name;
					}
				}

				// Features bound to the app need the app name and package checks, which only a
				// UIKit feature provides.
				if (boundToApp && uikitFeature == null)
				{
					cause = $"UIKit license required for features {appBoundFeatures}.";
					return false;		
				}
				
				var uikitLicensed = false;
				if (uikitFeature != null)
				{
					var appVerResult = verifier.ValidateApplicationName(uikitFeature);
					if (appVerResult != LicenseManager.VerificationResult.Correct)
					{						
						if (appVerResult == LicenseManager.VerificationResult.AppNameIncorrect)
						{
							cause = "The appName does not match the license's.";
						}
						else if (appVerResult == LicenseManager.VerificationResult.PackageIncorrect)
						{
							cause = string.Format("The {0} does not match the license's.", verifier.GetPackageName());
						}
						else if (appVerResult == LicenseManager.VerificationResult.BothIncorrect)
						{
							cause = string.Format("Both the appName and the {0} does not match the license's.", 
								verifier.GetPackageName());
						}
						else if (appVerResult == LicenseManager.VerificationResult.CannotGetAppName)
						{
							cause = "Failed to obtain the AppName.";
						}
						else
						{
							throw new NotSupportedException();
						}

						return false;
					}

					// The comparison uses local time, so the result depends on the device clock
					// and time zone.
					if (uikitFeature.ExpirationDate < DateTime.Now)
					{
						cause = "License expired. Please visit https://store.example/secure/front/ to renew your development license.";
						return false;
					}
					uikitLicensed= true;
				}
				
				// Set before LicenseVerifier.Initialize, whose service calls VerifyInitialized and
				// would throw if this were still false.
				Initialized = true;
				try
				{
					LicenseVerifier.Initialize();
					UIKitLicensed = uikitLicensed;				
					Features = features;

				}
				catch (Exception e)
				{					
					Initialized = false;
					throw new LicenseException("Error occurred while initializing license.", e);
				}
				return true;
			}

			Failed = true;
			return false;
		}

		/// <summary>
		/// Parses the license and runs its validations
		/// </summary>
		/// <returns><c>true</c>, if license object passed validation, <c>false</c> otherwise.</returns>
		/// <param name="license">License.</param>
		/// <param name="licenseObject">License object.</param>
		/// <param name="cause">Error.</param>
		internal bool ValidateLicence(string license, out License licenseObject, out string cause)
		{
			licenseObject = null;
			cause = null;

			// The license must have the form "data#signature", both Base64; a missing '#' throws
			// IndexOutOfRangeException and bad Base64 throws FormatException, and Init wraps both.
			var licParts = license.Split('#');
			var dataStr = licParts[0];
			var signStr = licParts[1];
			var dataBytes = Convert.FromBase64String(dataStr);
			using (var rsaSigner = new RSACryptoServiceProvider())
			{
				rsaSigner.FromXmlString("<RSAKeyValue><Modulus>sf1Vke35Xppd6V9C4NFmHkB8lMj7rZfp0Nh/kMhd0pjkqQNrxuBCKlo2eWh3Yy8QCPO3FHbFo3p4wsbN7/DU+rz62Ctcdt1HhEDNt01Xwh248nsQwZqJzCCzzTuWcoFbA5UJk1lrIpFBo9TRCdfJBvkKbzTPW1g/8sC21jCDzdc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
				var signBytes = Convert.FromBase64String(signStr);
				// The signature covers the still-encrypted bytes, so tampering is detected before
				// any decryption.
				if (!rsaSigner.VerifyData(dataBytes, "SHA1", signBytes))
				{
					cause = "Invalid licence file.";
					return false;
				}
			}


			var key = Convert.FromBase64String("<license-decryption-key-base64>");
			var iv = Convert.FromBase64String("<license-decryption-iv-base64>");

			var contents = default(string);
			using (var rmCrypto = new RijndaelManaged())
			{
				rmCrypto.Key = key;
				rmCrypto.IV = iv;
				rmCrypto.Mode = CipherMode.CBC;
				// Zero padding can leave trailing NUL characters in contents; JSON parsing must
				// tolerate them.
				rmCrypto.Padding = PaddingMode.Zeros;
				rmCrypto.BlockSize = 128;
				rmCrypto.KeySize = 256;

				using (var msDecrypt = new MemoryStream(dataBytes))
				using (var csDecrypt = new CryptoStream(msDecrypt, rmCrypto.CreateDecryptor(key, iv), CryptoStreamMode.Read))
				using (var srDecrypt = new StreamReader(csDecrypt))
				{
					contents = srDecrypt.ReadToEnd();
				}
			}

			var setts = new JsonSerializerSettings() {DateFormatHandling = DateFormatHandling.IsoDateFormat};
			setts.Converters = new List<JsonConverter>() {new JsonFeatureConverter() };  
			var lic = JsonConvert.DeserializeObject<License>(contents, setts);
			// A license without any features counts as invalid even when its signature is correct.
			if (lic == null || lic.Features == null || lic.Features.Length == 0)
			{
				cause = "Empty license.";
				return false;
			}

			licenseObject = lic;
			return true;
		}

		private LicenseManager(Activity activity)
		{
			_activity = activity;
		}

		/// <summary>
		/// Verifies the VerifyApplicationName in the License file.
		/// </summary>
		internal VerificationResult ValidateApplicationName(License.UIKitFeature feature)
		{

			var context = Application.Context;
			var appName =  context.ApplicationInfo.LoadLabel(context.PackageManager);
			var packageName = context.PackageName;
			
			// The app label must match both the license value and the activity title, so a title
			// changed before Init fails this check.
			bool appNameCorrect = (feature.AppNameAndroid == appName) && (_activity.Title == appName);
         	bool packageCorrect = (packageName == feature.PackageNameAndroid);

			if (appNameCorrect && packageCorrect)
			{
				return VerificationResult.Correct;
			}
			else if (appNameCorrect && !packageCorrect)
			{
				return VerificationResult.PackageIncorrect;
			}
			else if (!appNameCorrect && packageCorrect)
			{
				return VerificationResult.AppNameIncorrect;
			}

			return VerificationResult.BothIncorrect;
		}

		/// <summary>
		/// All License Managers should have this method to provide
		/// a name for the proper action on the other handling methods.
		/// </summary>
		internal string GetPackageName()
		{
			return "PackageName";
		}

		/// <summary>
		/// These are the possible validation results
		/// </summary>
		internal enum VerificationResult
		{
			BothIncorrect,
			AppNameIncorrect,
			PackageIncorrect,
			CannotGetAppName,
			Correct
		}

		internal static bool IsInsidePreviewer()
		{
			// Scans the current stack for the previewer loader type; this is comparatively costly
			// and is only reached while uninitialized.
			return Environment.StackTrace.Contains("Xamarin.Forms.Previewer.XamarinFormsLoader");
		}
	}
}
