/*
 * Builds an activation token from the given time and product id, with a null id taken as empty,
 * and returns it as XML encrypted with the password.
 */
using System;

namespace Tallatix.Garmevo.DotNetControls
{
    public static class TokenGenerator
    {
        public static string GetToken(string productId, DateTime currentDateTime, string encryptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER")
        {
            if (productId == null)
            {
                productId = string.Empty;
            }
            ActivationToken activationToken = new ActivationToken(currentDateTime, productId);
            return activationToken.AsEncryptedXml(encryptionPassword);
        }
    }
}
