/*
 * Keeps the app's current language in step across a repository row, in-memory fields, device
 * preferences, the server and the thread's UI culture. UpdateCacheAsync reloads the stored
 * language, falling back to Dutch, and applies its culture. SwitchLanguageAsync writes the chosen
 * language to the repository, posts it to the server, saves its type in preferences, and notifies
 * listeners through the messenger and the LanguageChanged event. CurrentLanguageAsync and
 * CurrentLanguageCode read the cached type, restoring it from preferences when it is unset.
 * Repository reads go through an async lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using MileFen.Core.Services.Common;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Requests.Appdevice;
using MeltaVo.Core.Services.Rest.Responses.Appdevice;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    public class LanguageService : AbstractCacheable, ILanguageService, ICurrentLanguageCodeService
    {
        private const LanguageType _defaultLanguageType = LanguageType.Dutch;
        private const string _urlLanguagePreference = "appdevice/languagePreference";
        /// <summary>
        /// Each supported language maps to a two-element array: index 0 is the culture code used in
        /// storage and CultureInfo, and index 1 is the display name. Every lookup below depends on
        /// this order.
        /// </summary>
        private readonly Dictionary<LanguageType, string[]> _languageData;

        [MvxInject]
        public ILanguageRepository LanguageRepository { get; set; }
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        /// <summary>
        /// Serializes the repository reads in GetCurrentLanguageAsync so concurrent callers do not
        /// interleave.
        /// </summary>
        private readonly AsyncLock _asyncLock = new AsyncLock();

        private Language _currentLanguage;
        /// <summary>
        /// Filled lazily by GetLanguageCode and reset to null whenever the language type changes,
        /// so the next read recomputes it.
        /// </summary>
        private string _currentLanguageCode;
        private LanguageType? _currentLanguageType;
        /// <summary>
        /// Preferences key holding the LanguageType serialized as JSON.
        /// </summary>
        private const string _restoreKeyLanguageType = "languageservice_restore_languagetype";

        public LanguageService()
        {
            _languageData = new Dictionary<LanguageType, string[]>
            {
                {LanguageType.Dutch, new string[] { "nl-NL", "dutch" }},
                {LanguageType.English, new string[] { "en-US", "english" }},
                {LanguageType.Polish, new string[] { "pl-PL", "polish" }},
            };
        }

        public override void ResetCache()
        {
        }

        public override async Task UpdateCacheAsync()
        {
            // Cleared first so that no reader sees a type or code belonging to the previous
            // language while the reload is in progress.
            _currentLanguageCode = null;
            _currentLanguageType = null;

            // Without an injected repository, Dutch is used and storage is not read.
            if (LanguageRepository == null)
            {
                _currentLanguage = new Language
                {
                    Code = _languageData[LanguageType.Dutch][0],
                    Name = _languageData[LanguageType.Dutch][1],
                };
            }
            else
            {
                // Returns the cached _currentLanguage if one is set; otherwise it reads from the
                // repository.
                _currentLanguage = await GetCurrentLanguageAsync();
                if (_currentLanguage == null)
                {
                    _currentLanguage = new Language
                    {
                        Code = _languageData[LanguageType.Dutch][0],
                        Name = _languageData[LanguageType.Dutch][1],
                    };
                }
            }

            // The stored code must match an entry in _languageData. For an unmatched code,
            // FirstOrDefault yields a default pair whose Key is the enum's default value and whose
            // Value is null.
            _currentLanguageType = _languageData.FirstOrDefault(x => x.Value[0].Equals(_currentLanguage.Code)).Key;
            _currentLanguageCode = _languageData.FirstOrDefault(x => x.Value[0].Equals(_currentLanguage.Code)).Value[0];
            
            SetAppLanguageAtRuntime(_currentLanguage.Code);
        }

        public async Task SwitchLanguageAsync(LanguageType languageType, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The forced read bypasses the cached object and also reapplies the culture of the
            // stored row.
            var oldLanguage = await GetCurrentLanguageAsync(true); //get from repository one more time
            // An enum value missing from the table falls back to Dutch, so nl-NL is stored.
            var lType = _languageData.ContainsKey(languageType) ? languageType : _defaultLanguageType;

            // With no stored row, a new one is inserted; otherwise the existing row's code and
            // name are overwritten.
            if (oldLanguage == null)
            {
                oldLanguage = new Language
                {
                    Code = _languageData[lType][0],
                    Name = _languageData[lType][1],
                };

                await LanguageRepository.InsertAsync(oldLanguage);
            }
            else
            {
                oldLanguage.Code = _languageData[lType][0];
                oldLanguage.Name = _languageData[lType][1];
                await LanguageRepository.UpdateAsync(oldLanguage);
            }

            _currentLanguageType = lType;
            // Cleared so that GetLanguageCode recomputes the code from the new type instead of
            // returning the old one.
            _currentLanguageCode = null;
            _currentLanguage = oldLanguage;

            // This call is not awaited, so the switch goes on without waiting for the server; a
            // failed post is only logged inside it.
            SetLanguagePreferenceAsync(oldLanguage.Code);
            SetAppLanguageAtRuntime(oldLanguage.Code);
            // forceUpdate true overwrites any type saved earlier, so a later restore yields this
            // language.
            StoreLanguageTypeToPreferencesForRestoringState(true);
            
            // If no messenger resolves, the publish is skipped; the event below still fires.
            DependencyUtils.Resolve<IMvxMessenger>()
            ?.Publish(new LanguageChangedMessage(this, lType));
            LanguageChanged?.Invoke(this, new LanguageChangedEventArgs(lType));
            // Runs only after the repository write and the notifications.
            await onSuccess();
        }

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

        /// <summary>
        /// Returns the cached type without restoring it; null until UpdateCacheAsync,
        /// SwitchLanguageAsync or CurrentLanguageAsync has set it.
        /// </summary>
        public LanguageType? CurrentLanguage()
        {
            return _currentLanguageType;
        }

        /// <summary>
        /// Does its work synchronously and returns an already completed task through
        /// Task.FromResult.
        /// </summary>
        public Task<LanguageType> CurrentLanguageAsync()
        {
            LanguageType languageType;
            if (_currentLanguageType == null)
            {
                try
                {
                    // The default is the serialized Dutch value, so a missing key deserializes to
                    // Dutch.
                    var savedValue = Preferences.Get(_restoreKeyLanguageType, JsonConvert.SerializeObject(LanguageType.Dutch));
                    // A value that is not a string, or is empty, also gives Dutch.
                    languageType = savedValue is string s && !string.IsNullOrEmpty(s) ? JsonConvert.DeserializeObject<LanguageType>(s) : LanguageType.Dutch;
                    _currentLanguageType = languageType;
                }
                catch(Exception ex)
                {
                    // Any read or deserialization failure is logged, and Dutch is cached so later
                    // calls skip the preferences.
                    LogTrace.TaggedTrace(nameof(LanguageService), $"CurrentLanguageAsync - Exception while restoring _currentLanguageType", ex);
                    languageType = LanguageType.Dutch;
                    _currentLanguageType = languageType;
                }
            }
            else
            {
                languageType = (LanguageType)_currentLanguageType;
            }
            
            return Task.FromResult(languageType);
        }

        /// <summary>
        /// Non UI Thread method only.
        /// </summary>
        /// <returns></returns>
        public string CurrentLanguageCode()
        {
            // CurrentLanguageAsync returns a completed task, so .Result does not wait here.
            return GetLanguageCode(CurrentLanguageAsync().Result);
        }

        /// <summary>
        /// With forceUpdate false, a value is written only when none is saved yet. Nothing is
        /// written while the type is unknown.
        /// </summary>
        public void StoreLanguageTypeToPreferencesForRestoringState(bool forceUpdate)
        {
            if (_currentLanguageType.HasValue)
            {
                try
                {
                    if (forceUpdate)
                    {
                        Preferences.Set(_restoreKeyLanguageType, JsonConvert.SerializeObject(_currentLanguageType));
                    }
                    else
                    {
                        if (!Preferences.ContainsKey(_restoreKeyLanguageType))
                        {
                            Preferences.Set(_restoreKeyLanguageType, JsonConvert.SerializeObject(_currentLanguageType));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace(nameof(LanguageService), $"StoreLanguageTypeToPreferencesForRestoringState exception thrown while storing language: {_currentLanguageType}", ex);
                }
            }
        }

        private string GetLanguageCode(LanguageType languageType)
        {
            // Once set, the cached code is returned even if a different languageType is passed,
            // until a caller resets _currentLanguageCode.
            if (_currentLanguageCode == null)
            {
                _currentLanguageCode = _languageData.ContainsKey(languageType)
                    ? _languageData[languageType][0]
                    : null;
            }
            return _currentLanguageCode;
        }

        /// <summary>
        /// Posts the code to the server and refreshes app shortcuts only when the post succeeds.
        /// </summary>
        private async Task SetLanguagePreferenceAsync(string languageCode)
        {
            var request = new SetLanguageRequest
            {
                language = languageCode
            };

            var result = await MobileApiService.ExecutePostAsync<SetLanguageResponse>(_urlLanguagePreference, request);

            if (result.Status != ServiceStatus.Success)
            {
                const string Tag = nameof(LanguageService);
                // This is a non blocking function
                LogTrace.TaggedTrace(Tag, $"SetLanguagePreferenceAsync - Failure: languageCode is {languageCode} error code {result?.Status}");
            }
            else
            {
                await ShortcutUtils.SetShortcutsAsync();
            }
        }

        /// <summary>
        /// only used in SwitchLanguageAsync() and UpdateCacheAsync()
        /// </summary>
        /// <returns></returns>
        private async Task<Language> GetCurrentLanguageAsync(bool forceGettingLanguageFromRepository = false)
        {
            using (await _asyncLock.LockAsync())
            {
                // The forced path does not assign _currentLanguage; SwitchLanguageAsync does that
                // itself after updating the row.
                if (forceGettingLanguageFromRepository)
                {
                    var sqlResult = await LanguageRepository.GetLanguageAsync();
                    SetAppLanguageAtRuntime(sqlResult?.Code);
                    return sqlResult;
                }
                
                // Reads the repository only while nothing is cached. A null result stays null, so
                // the next call reads the repository again.
                _currentLanguage ??= await LanguageRepository.GetLanguageAsync();
                return _currentLanguage;
            }
        }

        private static void SetAppLanguageAtRuntime(string languageCode)
        {
            // A null or empty code, such as from a missing row, leaves the current culture
            // unchanged.
            if (string.IsNullOrEmpty(languageCode))
                return;

            // Changes the culture of the calling thread only. Setting Messages.Culture as well
            // makes lookups through that class use the new language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageCode);
            MeltaVo.Core.Messages.Messages.Culture = new CultureInfo(languageCode);
        }
    }
}
