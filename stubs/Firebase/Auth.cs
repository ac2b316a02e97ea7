// Stand-in for Firebase.Auth (a sign-in service): accounts (e-mail, salted password hash, uid, verified
// flag, bound Facebook user) are kept in ~/.jelly/accounts.json, shared by the players of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using Newtonsoft.Json;

namespace Firebase.Auth
{
    public class Credential
    {
        internal Credential(string email, string password, string facebookToken)
        {
            Email = email;
            Password = password;
            FacebookToken = facebookToken;
        }

        internal string Email { get; }
        internal string Password { get; }
        internal string FacebookToken { get; }
    }

    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password) => new Credential(email ?? string.Empty, password ?? string.Empty, null);
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => new Credential(null, null, accessToken ?? string.Empty);
    }

    public class FirebaseUser
    {
        internal FirebaseUser(Account account)
        {
            DisplayName = account.name ?? string.Empty;
            Email = account.email;
            UserId = account.uid;
            IsEmailVerified = account.verified;
        }

        public string DisplayName { get; }
        public string Email { get; }
        public string UserId { get; }
        public bool IsEmailVerified { get; private set; }

        /// <summary>
        /// Reads the account's verified flag again.
        /// </summary>
        public Task ReloadAsync()
        {
            return Task.Run(() => IsEmailVerified = Accounts.Change(list => Accounts.Find(list, UserId).verified, false));
        }

        /// <summary>
        /// Marks the stored account verified, as if the mail's link were followed; this object sees it
        /// at the next ReloadAsync.
        /// </summary>
        public Task SendEmailVerificationAsync()
        {
            return Task.Run(() => Accounts.Change(list => Accounts.Find(list, UserId).verified = true, true));
        }

        public Task<string> TokenAsync(bool forceRefresh)
        {
            return Task.Run(() => UserId + "." + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant());
        }
    }

    public class FirebaseAuth
    {
        volatile FirebaseUser currentUser;

        FirebaseAuth()
        {
        }

        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        /// <summary>
        /// The signed-in user of this process; null until a sign-in or a creation succeeds.
        /// </summary>
        public FirebaseUser CurrentUser => currentUser;

        /// <summary>
        /// Makes an unverified account and signs it in; an e-mail already used fails.
        /// </summary>
        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return Task.Run(() => SignIn(Accounts.Change(list =>
            {
                string normalized = (email ?? string.Empty).Trim().ToLowerInvariant();
                if (normalized.Length == 0) throw new Exception("The email address is badly formatted.");
                if (Accounts.FindEmail(list, normalized) != null) throw new Exception("The email address is already in use by another account.");
                var account = new Account { uid = Accounts.NewUid(), email = normalized, name = string.Empty, salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16)) };
                account.hash = Accounts.Hash(account.salt, password ?? string.Empty);
                list.Add(account);
                return account;
            }, true)));
        }

        /// <summary>
        /// Signs in with an e-mail and password, or with a Facebook token: the account bound to that
        /// Facebook user, made (verified) on first use.
        /// </summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return Task.Run(() =>
            {
                if (credential.FacebookToken == null)
                {
                    Account account = Accounts.Change(list => Accounts.FindEmail(list, credential.Email.Trim().ToLowerInvariant()), false);
                    if (account == null) throw new Exception("There is no user record corresponding to this identifier. The user may have been deleted.");
                    if (account.hash == null || Accounts.Hash(account.salt, credential.Password) != account.hash) throw new Exception("The password is invalid or the user does not have a password.");
                    return SignIn(account);
                }
                string facebookUser = FacebookTokens.UserOf(credential.FacebookToken);
                if (facebookUser == null) throw new Exception("The supplied auth credential is malformed or has expired.");
                return SignIn(Accounts.Change(list =>
                {
                    Account account = list.Find(a => a.facebook == facebookUser);
                    if (account != null) return account;
                    account = new Account { uid = Accounts.NewUid(), email = string.Empty, name = facebookUser, verified = true, facebook = facebookUser };
                    list.Add(account);
                    return account;
                }, true));
            });
        }

        /// <summary>
        /// Succeeds for a known e-mail (no mail is sent), fails for an unknown one.
        /// </summary>
        public Task SendPasswordResetEmailAsync(string email)
        {
            return Task.Run(() =>
            {
                if (Accounts.Change(list => Accounts.FindEmail(list, (email ?? string.Empty).Trim().ToLowerInvariant()), false) == null)
                {
                    throw new Exception("There is no user record corresponding to this identifier. The user may have been deleted.");
                }
            });
        }

        public void SignOut()
        {
            currentUser = null;
        }

        FirebaseUser SignIn(Account account)
        {
            var user = new FirebaseUser(account);
            currentUser = user;
            return user;
        }
    }

    /// <summary>
    /// One account as the accounts file holds it.
    /// </summary>
    internal sealed class Account
    {
        public string uid;
        public string email;
        public string name;
        public string salt;
        public string hash;
        public bool verified;
        public string facebook;
    }

    /// <summary>
    /// The machine-wide accounts file, read and written under a lock file so that two players can use
    /// it at once.
    /// </summary>
    internal static class Accounts
    {
        const string UidChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Runs change on the accounts under the lock, and saves them afterwards if save is set.
        /// </summary>
        internal static T Change<T>(Func<List<Account>, T> change, bool save)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jelly", "accounts.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream lockFile = Lock(file + ".lock"))
            {
                var list = File.Exists(file) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(file)) : null;
                list = list ?? new List<Account>();
                T result = change(list);
                if (save)
                {
                    File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(list, Formatting.Indented));
                    File.Move(file + ".tmp", file, true);
                }
                return result;
            }
        }

        static FileStream Lock(string path)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(25);
                }
            }
        }

        internal static Account FindEmail(List<Account> list, string email)
        {
            return email.Length == 0 ? null : list.Find(a => a.email == email);
        }

        internal static Account Find(List<Account> list, string uid)
        {
            return list.Find(a => a.uid == uid) ?? throw new Exception("There is no user record corresponding to this identifier. The user may have been deleted.");
        }

        internal static string NewUid() => RandomNumberGenerator.GetString(UidChars, 28);

        internal static string Hash(string salt, string password)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + password)));
        }
    }
}
