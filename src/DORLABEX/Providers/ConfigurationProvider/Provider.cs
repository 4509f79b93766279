/*
 * Provider reads and writes configuration files through the FileProvider base. Values whose key
 * starts with "pass" are encrypted on save and decrypted on read. When a file yields no entries,
 * Read returns the defaults of the DefaultParameters subclass whose Name matches the file name.
 * Four service methods only pass through to the base. UpdateZephyrConfiguration checks submitted
 * credentials with the Zephyr connector, lays the returned device ID and token over the submitted
 * values, and merges the result into the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Providers.Common.Comparers;
using DORLABEX.Providers.ConfigurationProvider.DefaultConfiguration;
using DORLABEX.Providers.ConfigurationProvider.Services;
using DORLABEX.Providers.FileProvider;
using DORLABEX.Providers.FileProvider.Services;
using Newtonsoft.Json;
using IO = System.IO;

namespace DORLABEX.Providers.ConfigurationProvider
{
  public class Provider : FileProvider<Object>
  {
    #region Constants

    /// <summary>
    /// Matched as a case-insensitive prefix, so keys such as "password" or "Pass2" are all
    /// encrypted.
    /// </summary>
    public const String PASS_KEY = "pass";

    #endregion

    #region Implementation

    /// <summary>
    /// Each concrete subclass with a parameterless constructor is created lazily until one has a
    /// Name equal to name, ignoring case; its dictionary is returned. For a file named Zephyr with
    /// any extension, this gives the Zephyr constants. With no match the result is null.
    /// </summary>
    private static IDictionary<String, Object> GetDefaultValues(String name)
    {
      var asm = Assembly.GetExecutingAssembly();
      var configType = typeof(DefaultParameters);
      // GetTypesOf (ExpressionEngine.Extensions) skips the one back-end assembly's types that do not load (its WPF types under Mono).
      return ExpressionEngine.Extensions.GetTypesOf(asm, configType)
                .Where(type => !type.IsAbstract)
                .Select(type => type.GetConstructor(Type.EmptyTypes))
                .Where(it => it != null)
                .Select(it => (DefaultParameters)it?.Invoke(null))
                .FirstOrDefault(it => name.Equals(it.Name, StringComparison.OrdinalIgnoreCase))
                ?.ToDictionary();
    }

    #endregion

    #region Base Overrides

    /// <summary>
    /// Performs reading key-value pairs from configuration file 
    /// </summary>
    /// <param name="path">File absolute path.</param>
    /// <param name="startsWith">Filter by name/</param>
    /// <returns>Key-value pairs.</returns>
    protected override IEnumerable<KeyValuePair<String, Object>> Read(String path, String startsWith)
    {
      var content = base.Read(path, startsWith);
      // The non-empty result is a lazy projection, so decryption runs again each time a caller
      // enumerates it.
      if (content.Any())
        return content.Select(it =>
        {
          if (it.Key.StartsWith(PASS_KEY, StringComparison.OrdinalIgnoreCase))
          {
            Object val = null;
            if (it.Value != null)
            {
              try
              {
                // This reverses Save: the Base64 text becomes bytes, which are decrypted to JSON
                // and deserialized back to an object.
                val = JsonConvert.DeserializeObject(
                               EncryptionManager
                                 .DecryptPassword(Convert.FromBase64String(it.Value.ToString())));
              }
              catch (Exception ex)
              {
                // A value that cannot be decoded or decrypted is logged and returned as null under
                // its key, so one bad entry does not fail the whole read.
                Trace.TraceError($"[Error]: Unable to decrypt {it.Key} (file: {path}). Reason: {ex?.Message}.");
              }
            }

            return new KeyValuePair<String, Object>(it.Key, val);
          }

          return it;
        });

      // Only an empty file falls back to defaults; when no defaults class matches, the empty
      // content is returned.
      var def = GetDefaultValues(IO.Path.GetFileNameWithoutExtension(path));
      return def ?? content;
    }

    /// <summary>
    /// Persists key-value pairs to the file.
    /// </summary>
    /// <param name="path">File path.</param>
    /// <param name="content">Key-value pairs.</param>
    /// <returns>True if successful.</returns>
    protected override Boolean Save(String path, IEnumerable<KeyValuePair<String, Object>> content)
    {
      // A non-null secret is serialized to JSON, encrypted and Base64-encoded so the file holds
      // text. For example, "abc" becomes the JSON "\"abc\"" before encryption. Null secrets are
      // written unchanged.
      var encrypted = content.Select(it =>
      {
        if (it.Key.StartsWith(PASS_KEY, StringComparison.OrdinalIgnoreCase) && it.Value != null)
        {
          String json = JsonConvert.SerializeObject(it.Value);
          return new KeyValuePair<String, Object>(it.Key, Convert.ToBase64String(EncryptionManager.EncryptPassword(json)));
        }
        return it;
      });

      // The projection is lazy, so encryption happens when base.Save enumerates the pairs.
      return base.Save(path, encrypted);
    }

    #endregion

    #region ProxyService Methods

    /// <summary>
    /// Reads ini file content.
    /// </summary>
    [ServiceMethod((Int32)DataBusEntry.ReadFile, Order = 0)]
    public override ISMService ReadFile(NodeSvcLink svc)
    {
      // The body only delegates; the override exists to bind this method to its DataBusEntry
      // through the attribute, as do the three methods below.
      return base.ReadFile(svc);
    }

    /// <summary>
    /// Creates ini file.
    /// </summary>
    [ServiceMethod((Int32)DataBusEntry.CreateFile, Order = 0)]
    public override ISMService CreateFile(NodeSvcLink svc)
    {
      return base.CreateFile(svc);
    }

    /// <summary>
    /// Updates ini file content.
    /// </summary>
    [ServiceMethod((Int32)DataBusEntry.UpdateFile, Order = 0)]
    public override ISMService UpdateFile(NodeSvcLink svc)
    {
      return base.UpdateFile(svc);
    }

    /// <summary>
    /// Checks whether ini file exists.
    /// </summary>
    [ServiceMethod((Int32)DataBusEntry.FileExists, Order = 0)]
    public override ISMService ExistsFile(NodeSvcLink svc)
    {
      return base.ExistsFile(svc);
    }

    /// <summary>
    /// Updates Zephyr ini file content.
    /// </summary>
    [ServiceMethod((Int32)DataBusEntry.UpdateZephyrConfiguration, Order = 0)]
    public ISMService UpdateZephyrConfiguration(NodeSvcLink svc)
    {
      var view = new XLUpdateFileView(svc.RqData);
      var cfg = (TZephyrSettingsView)view.Content;
      IEnumerable<KeyValuePair<String, Object>> content;
      // Blank input is normalized to null so the connector and the check below see absent values
      // instead of whitespace.
      var usr = String.IsNullOrWhiteSpace(cfg.User) ? null : cfg.User;
      var pwd = String.IsNullOrWhiteSpace(cfg.Password) ? null : cfg.Password;
      var otpCode = String.IsNullOrWhiteSpace(cfg.OtpCode) ? null : cfg.OtpCode;
      // Credentials are checked only if a user, password or OTP code is supplied; otherwise the
      // submitted values are saved without a check.
      if (!String.IsNullOrWhiteSpace(usr) || !String.IsNullOrWhiteSpace(pwd) || !String.IsNullOrWhiteSpace(otpCode))
      {
        if (!ConnectionManager.Factory.ConnectionManager.Instance.Get<IZephyrConnector>()
                               .CheckCredentials(cfg.Url,
                                                 usr,
                                                 cfg.SSOToken,
                                                 pwd,
                                                 cfg.DeviceID,
                                                 otpCode,
                                                 ProxySettings.Deserialize(cfg.ProxySettings.GetString()),
                                                 out var deviceId,
                                                 out var ssoToken,
                                                 out var errorCode,
                                                 out var errDetails))
        {
          // This one code is replied as a numeric scalar through the Int32 constructor; every
          // other failure replies with the detail text.
          if (errorCode == -32100)
            return new FailedSvc(svc, errorCode);
          return new FailedSvc(svc, errDetails);
        }

        // The check's outputs become overrides: the new device ID and token, with the OTP code set
        // to null so the used code replaces the submitted one with nothing.
        var validCfg = new XLUpdateZephyrSettings { DeviceID = deviceId, SSOToken = ssoToken, OtpCode = null };
        try
        {
          // When a token came back, the password in the overrides is set to null.
          if (!String.IsNullOrWhiteSpace(ssoToken))
            validCfg.Password = null;
          var overrideView = validCfg.GetView().Content;
          var overrideContent = overrideView.Names.GetStringArray()
                                            .Select(it => new KeyValuePair<String, Object>(
                                                      it,
                                                      overrideView.GetValue(it).GetObjValue()))
                                            .ToArray();
          var contentView = view.Content;
          var configurationContent = contentView.Names.GetStringArray()
                                                ?.Select(it => new KeyValuePair<String, Object>(
                                                          it,
                                                          contentView.GetValue(it)
                                                                     .GetObjValue()));
          // Overrides come first; submitted pairs that the comparer matches to an override are
          // dropped, so override values take precedence.
          content = configurationContent == null
                      ? overrideContent
                      : overrideContent.Concat(configurationContent.Except(overrideContent,
                                                                           StringKeyValuePairEqualityComparer<Object>.Instance));
        }
        finally
        {
          // overrideContent was copied with ToArray before this dispose; configurationContent
          // stays lazy but reads from view, not validCfg.
          validCfg?.Dispose();
        }
      }
      else
      {
        var contentView = view.Content;
        // A null names array gives empty content instead of failing.
        content = contentView.Names.GetStringArray()
                             ?.Select(it => new KeyValuePair<String, Object>(
                                       it,
                                       contentView.GetValue(it)
                                                  .GetObjValue())) ?? Enumerable.Empty<KeyValuePair<String, Object>>();
      }

      // Current entries, or the defaults for an empty file, are read and merged with content by
      // Update, then saved with secrets encrypted; the reply carries Save's result.
      var path = GetPath(view.Name.Value);
      var all = Read(path, null);
      var toSave = Update(all, content);
      return new UpdateFileSvc(svc, Save(path, toSave));
    }

    #endregion
  }
}
