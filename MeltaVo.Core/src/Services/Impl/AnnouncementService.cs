/*
 * Keeps promotion messages in sync with the mobile API and turns stored ones into announcements in
 * the current language. Sync runs only while the app is in the foreground. It posts the platform
 * type, filters the returned promotions by the user's roles and the environment, and hands the
 * kept ones to the promotion repository. GetAnnouncementsAsync reads every stored message back,
 * converts each into an Announcement, and leaves out messages that have no text in the current
 * language.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.Announcement;
using MeltaVo.Core.Model.Entities.Promotion;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

    public class AnnouncementService : IPullSyncable, IAnnouncementService
    {
        private const string GetPromotionsResource = "promotion/get";

        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }

        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public IPromotionMessageRepository PromotionMessageRepository { get; set; }

        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        async Task<List<Announcement>> IAnnouncementService.GetAnnouncementsAsync()
        {
            var promotions = new List<Announcement>();
            List<PromotionMessage> pms = await PromotionMessageRepository.GetAllMessagesAsync();

            foreach (var pm in pms)
            {
                var promotion = await CreateAsync(pm);
                if (promotion != null)
                {
                    promotions.Add(promotion);
                }
            }

            return promotions;
        }

        public async Task<bool> Sync()
        {
            // In the background nothing is fetched. Returning true makes the skipped run count as
            // a successful sync.
            if (!DependencyUtils.Resolve<ICustomNavigationService>().IsAppInForeground)
            {
                return true;
            }

            var synced = true;
            // Only the exact string "iOS" selects iOS; any other platform value is sent as
            // Android.
            var platformType = DeviceInfoService.Platform.Equals("iOS") ? SupportPlatformType.Ios : SupportPlatformType.Android;
            var request = new PromotionRequest
            {
                platformType = platformType.GetDescriptionFromEnumValue(),
            };

            var result = await MobileApiService.ExecutePostAsync<PromotionResponse>(GetPromotionsResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                List<PromotionMessage> promotions = new List<PromotionMessage>();
                // Roles are read once per sync and reused for every promotion in the loop.
                var userRoles = await DependencyUtils.Resolve<IUserService>()?.GetCurrentUserRolesAsync();
                foreach (PromotionJson promotionJson in result.Data.promotions)
                {
                    var promotionCard = Create(promotionJson);
                    // Navigate actions are compared case-insensitively with the
                    // GoApplyIntroduction screen. Such promotions are kept only when Go jobs are
                    // enabled and the user lacks the Contact role. Without roles or an environment
                    // service they are skipped. All other promotions are kept.
                    if (promotionCard.NavigateAction?.ToLower() == AppScreen.GoApplyIntroduction.ToString().ToLower())
                    {
                        if (userRoles == null || EnvironmentService == null)
                        {
                            continue;
                        }
                        if (EnvironmentService.GoJobsEnabled && !userRoles.Contains(UserRole.Contact))
                        {
                            promotions.Add(promotionCard);
                        }
                    }
                    else
                    {
                        promotions.Add(promotionCard);
                    }

                }

                // The repository is written only on success, so any other status leaves previously
                // stored messages untouched by this call.
                await PromotionMessageRepository.InsertAllAsync(promotions);
            }
            else if (result.Status == ServiceStatus.InvalidToken)
            {
                // An invalid token stops the background service, yet the method still returns
                // true, so the caller sees success rather than failure.
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
                return true;
            }
            else
            {
                // Any other status makes Sync report failure.
                synced = false;
            }

            return synced;
        }

        /// <summary>
        /// Returns null when the chosen language's message text is null or empty;
        /// GetAnnouncementsAsync uses that null to drop the message.
        /// </summary>
        private async Task<Announcement> CreateAsync(PromotionMessage pm)
        {
            var promotion = new Announcement()
            {
                Code = pm.Code,
                Url = pm.Url,
                DisableHide = pm.DisableHide
            };

            if (!string.IsNullOrEmpty(pm.NavigateAction))
            {
                // The stored string is converted to an AppScreen by EnumerableUtils.ToEnum, which
                // is also given AppScreen.Home. An empty action leaves NavigateAction null.
                promotion.NavigateAction = EnumerableUtils.ToEnum(pm.NavigateAction, AppScreen.Home);
            }
            else
            {
                promotion.NavigateAction = null;
            }

            // Polish and Dutch take the PL and NL texts; every other language uses English. For
            // example, a message with only English text shown while Dutch is active gets an empty
            // MessageText and is dropped below.
            switch (await DependencyUtils.Resolve<ILanguageService>()?.CurrentLanguageAsync())
            {
                case LanguageType.Polish:
                    promotion.ButtonText = pm.ButtonTextPL;
                    promotion.MessageText = pm.MessageTextPL;
                    promotion.Title = pm.TitlePL;
                    break;
                case LanguageType.Dutch:
                    promotion.ButtonText = pm.ButtonTextNL;
                    promotion.MessageText = pm.MessageTextNL;
                    promotion.Title = pm.TitleNL;
                    break;
                default:
                    promotion.ButtonText = pm.ButtonTextEN;
                    promotion.MessageText = pm.MessageTextEN;
                    promotion.Title = pm.TitleEN;
                    break;
            }

            if (string.IsNullOrEmpty(promotion.MessageText))
            {
                return null;
            }

            return promotion;
        }

        /// <summary>
        /// Copies the JSON fields one to one and keeps all three languages, so the language is
        /// chosen only when announcements are read.
        /// </summary>
        private PromotionMessage Create(PromotionJson promotionJson)
        {
            var promotion = new PromotionMessage
            {
                ButtonTextEN = promotionJson.buttonEN,
                ButtonTextNL = promotionJson.buttonNL,
                ButtonTextPL = promotionJson.buttonPL,
                Code = promotionJson.code,
                MessageTextEN = promotionJson.messageEN,
                MessageTextNL = promotionJson.messageNL,
                MessageTextPL = promotionJson.messagePL,
                TitleEN = promotionJson.titleEN,
                TitleNL = promotionJson.titleNL,
                TitlePL = promotionJson.titlePL,
                Url = promotionJson.url,
                NavigateAction = promotionJson.navigateAction,
                DisableHide = promotionJson.disableHide
            };

            return promotion;
        }
    }
}
