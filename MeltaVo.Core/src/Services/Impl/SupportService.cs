/*
 * Runs a support chat and its contact, feedback and bug-report forms against a mobile REST API.
 * Each public method builds a request, posts it through MobileApiService to one of four resource
 * paths, and reports the outcome through the caller's onSuccess or onFailure callback instead of a
 * return value. Chat requests carry language, platform and biometric capabilities, while form
 * requests carry device details. The Create overloads map JSON responses into app models. Question
 * replies are paged through one shared UserReplyCache, so GetNextUserOptionsFromCache always
 * serves the groups of the question mapped most recently.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
	public class SupportService : ISupportService
	{
		private const string GetNextSupportStepResource = "chat/questions";
		private const string SubmitFeedbackResource = "chat/feedback";
		private const string GetContactInfoResource = "chat/contact/get";
		private const string SubmitContactFormResource = "chat/contact/form";

		/// <summary>
		/// Appended to a question's GACode to tag its load-more reply, so a question code "X" gives
		/// "X - LoadMoreQuestions".
		/// </summary>
		private const string OverflowGACode = " - LoadMoreQuestions";

		/// <summary>
		/// Values sent in the request's biometricTypes list. Fingerprint support is sent as TOUCHID
		/// on every platform, Android included.
		/// </summary>
		private const string BiometricTypeTouchId = "TOUCHID";
		private const string BiometricTypeFaceId = "FACEID";

		/// <summary>
		/// The four properties are filled by MvvmCross property injection and are null until the
		/// container has set them.
		/// </summary>
		[MvxInject]
		public ILanguageService LanguageService { get; set; }

		[MvxInject]
		public IDeviceInfoService DeviceInfoService { get; set; }

		[MvxInject]
		public IMobileApiService MobileApiService { get; set; }

		[MvxInject]
		public ITextService TextService { get; set; }

		/// <summary>
		/// Splits replies into groups of at most 5 entries. It is shared by every call, so mapping
		/// a new question replaces the groups of the previous one.
		/// </summary>
		private UserReplyCache mUserReplyCache = new UserReplyCache(5);

		#region Public methods

		/// <summary>
		/// Only the first returned question is used, and it is mapped without overflow paging, so
		/// all its replies arrive in one list. Because Create clears the shared cache first,
		/// GetNextUserOptionsFromCache returns null after a shortcut step.
		/// </summary>
		public async Task GetShortcutStepAsync(SupportShortcutType type, Func<SupportAppReply, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
		{
			SupportRequest request = await CreateBaseRequestAsync();
			request.shortcutName = type.GetDescriptionFromEnumValue();

			DataServiceResult<SupportResponse> result = await MobileApiService.ExecutePostAsync<SupportResponse>(GetNextSupportStepResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				// A successful response with no questions has no step to show, so it is reported
				// as ServiceStatus.Error.
				if (result.Data.questions.Count == 0)
				{
					await onFailure(ServiceStatus.Error); 
				} 
				else
				{
					await onSuccess(Create(result.Data.questions[0], false));
				}
			}
			else
			{
				await onFailure(result.Status);
			}
		}

		/// <summary>
		/// Every returned question is mapped with overflow paging. Each mapping clears and refills
		/// the shared cache, so after a multi-question response only the last question's groups
		/// stay cached. flowId is passed back on failure so the caller can tell which step failed.
		/// </summary>
		public async Task GetNextSupportStepAsync(int flowId, Func<List<SupportAppReply>, Task> onSuccess, Func<ServiceStatus, int, Task> onFailure, SupportReplyType replyType = SupportReplyType.Normal)
		{
			SupportRequest request = await CreateBaseRequestAsync();
			request.replyFlowId = flowId;
			request.replyType = replyType.GetDescriptionFromEnumValue();

			DataServiceResult<SupportResponse> result = await MobileApiService.ExecutePostAsync<SupportResponse>(GetNextSupportStepResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				await onSuccess(Create(result.Data.questions));
			}
			else
			{
				await onFailure(result.Status, flowId);
			}
		}

		private SupportPlatformType GetSupportPlatformType()
		{
			// The comparison is exact and case-sensitive, so any platform string other than "iOS"
			// maps to Android.
			return DeviceInfoService.Platform.Equals("iOS") ? SupportPlatformType.Ios : SupportPlatformType.Android;
		}

		private async Task<SupportRequest> CreateBaseRequestAsync()
		{
			SupportRequest request = new SupportRequest
			{
				languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue(),
				platformType = GetSupportPlatformType().GetDescriptionFromEnumValue(),
				biometricTypes = new List<BiometricTypeJson>()
			};

			// The list may stay empty. Face is added before fingerprint, so a device supporting
			// both sends [FACEID, TOUCHID].
			if (DeviceInfoService.DoesSupportFaceRecognition)
			{
				request.biometricTypes.Add(new BiometricTypeJson() { value = BiometricTypeFaceId });
			}

			if (DeviceInfoService.DoesSupportFingerprint)
			{
				request.biometricTypes.Add(new BiometricTypeJson() { value = BiometricTypeTouchId });
			}

			return request;
		}

		/// <summary>
		/// Only the flow id is sent. Unlike the chat calls, this request carries no language,
		/// platform or biometric data.
		/// </summary>
		public async Task GetContactInfoAsync(int flowId, Func<SupportContactInfo, int, Task> onSuccess, Func<ServiceStatus, int, Task> onFailure)
		{
			SupportContactInfoRequest request = new SupportContactInfoRequest()
			{
				flowId = flowId
			};
			DataServiceResult<SupportContactInfoResponse> result = await MobileApiService.ExecutePostAsync<SupportContactInfoResponse>(GetContactInfoResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				await onSuccess(Create(result.Data), flowId);
			}
			else
			{
				await onFailure(result.Status, flowId);
			}
		}

		/// <summary>
		/// CreateContactRequest throws NotImplementedException for an unsupported contact type
		/// before anything is posted. That exception propagates out of this task and does not reach
		/// onFailure, which only receives server failures together with the item.
		/// </summary>
		public async Task SubmitContactFormAsync(Func<Task> onSuccess, Func<ServiceStatus, SupportContactInfoItem,Task> onFailure, SupportContactInfoItem item, int relatedFlowId)
		{
			SupportSubmitFormRequest request = CreateContactRequest(item, relatedFlowId);
			DataServiceResult<SubmitContactFormResponse> result = await MobileApiService.ExecutePostAsync<SubmitContactFormResponse>(SubmitContactFormResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				await onSuccess();
			}
			else
			{
				await onFailure(result.Status, item);
			}
		}

		public async Task SubmitFeedbackFormAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure, FeedbackInfo feedbackInfo)
		{
			SupportSubmitFeedbackFormRequest request = CreateFeedbackRequest(feedbackInfo);
			DataServiceResult<SubmitFeedbackFormResponse> result = await MobileApiService.ExecutePostAsync<SubmitFeedbackFormResponse>(SubmitFeedbackResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				await onSuccess();
			}
			else
			{
				await onFailure(result.Status);
			}
		}

		/// <summary>
		/// Uses the same contact-form resource and request type as SubmitContactFormAsync. A bug
		/// report is distinguished by contactType AppSupport.
		/// </summary>
		public async Task SubmitBugReportAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure, BugInfo bugInfo)
		{
			SupportSubmitFormRequest request = CreateBugRequest(bugInfo);
			DataServiceResult<SubmitContactFormResponse> result = await MobileApiService.ExecutePostAsync<SubmitContactFormResponse>(SubmitContactFormResource, request);
			if (result.Status == ServiceStatus.Success)
			{
				await onSuccess();
			}
			else
			{
				await onFailure(result.Status);
			}
		}

		/// <summary>
		/// Returns the next cached group, cycling back to the first one after the last. Returns
		/// null when nothing is cached.
		/// </summary>
		public List<SupportUserReply> GetNextUserOptionsFromCache()
		{
			return mUserReplyCache.GetNextGroup();
		}

		#endregion

		#region Request Creation

		private SupportSubmitFeedbackFormRequest CreateFeedbackRequest(FeedbackInfo feedbackInfo)
		{
			SupportSubmitFeedbackFormRequest request = CreateSubmitFormRequest<SupportSubmitFeedbackFormRequest>();
			request.longDescription = feedbackInfo.Description;
			request.shortDescription = feedbackInfo.ShortDescription;
			// A feedback form without a subject is sent as Other.
			request.suggestionType = (feedbackInfo.GetSubject() ?? SupportFeedbackSubject.Other).GetDescriptionFromEnumValue();

			return request;
		}

		private SupportSubmitFormRequest CreateBugRequest(BugInfo bugInfo)
		{
			SupportSubmitFormRequest request = CreateSubmitFormRequest<SupportSubmitFormRequest>();
			// A bug report is tied to no flow or placement, so relatedFlowId is 0 and the
			// placement fields are empty strings. subject is not set.
			request.relatedFlowId = 0;
			request.labelCode = string.Empty;
			request.unitCode = string.Empty;
			request.jobName = string.Empty;
			request.description = bugInfo.Description;
			request.contactType = SupportContactType.AppSupport.GetDescriptionFromEnumValue();
			request.email = bugInfo.Email;

			return request;
		}

		/// <summary>
		/// Fills only the device fields shared by all form requests, and callers set the rest. The
		/// iOS test matches GetSupportPlatformType.
		/// </summary>
		private T CreateSubmitFormRequest<T>() where T : BaseSubmitFormRequest, new()
		{
			SupportPlatformType platformType = DeviceInfoService.Platform.Equals("iOS") ? SupportPlatformType.Ios : SupportPlatformType.Android;
			return new T
			{
				platformType = platformType.GetDescriptionFromEnumValue(),
				operatingSystemVersion = DeviceInfoService.OsVersion,
				model = DeviceInfoService.PhoneModel,
				device = DeviceInfoService.PhoneDevice
			};
		}

		private SupportSubmitFormRequest CreateContactRequest(SupportContactInfoItem item, int relatedFlowId)
		{
			SupportSubmitFormRequest request = CreateSubmitFormRequest<SupportSubmitFormRequest>();
			request.relatedFlowId = relatedFlowId;
			// Precondition: ContactType must match the item's runtime class. Otherwise the `as`
			// cast yields null and the helper fails on its first member access.
			switch (item.ContactType)
			{
				case SupportContactType.Pool:
					AddPoolInfoToRequest(request, item as SupportPoolInfo);
					break;

				case SupportContactType.Placement:
					AddPlacementInfoToRequest(request, item as SupportPlacementInfo);
					break;

				case SupportContactType.OnlineSupport:
					AddOnlineSupportInfoToRequest(request, item as SupportOnlineInfo);
					break;

				case SupportContactType.GoSupport:
					AddGoSupportInfoToRequest(request, item as SupportGoInfo);
					break;

				default:
					throw new NotImplementedException($"Method not implemented for contact type {item.ContactType}");
			}

			return request;
		}

		private void AddPoolInfoToRequest(SupportSubmitFormRequest request, SupportPoolInfo poolInfo)
		{
			request.labelCode = string.Empty;
			request.unitCode = string.Empty;
			request.jobName = poolInfo.PoolName;
			request.description = poolInfo.Description;
			request.contactType = poolInfo.ContactType.GetDescriptionFromEnumValue();
			request.email = poolInfo.Email;
		}

		private void AddPlacementInfoToRequest(SupportSubmitFormRequest request, SupportPlacementInfo placementInfo)
		{
			// Placement is the only contact type whose builder sets subject, and its label and
			// unit codes come from the selected placement.
			request.labelCode = placementInfo.LabelCode;
			request.unitCode = placementInfo.UnitCode;
			request.jobName = placementInfo.BranchName;
			request.description = placementInfo.Description;
			request.contactType = placementInfo.ContactType.GetDescriptionFromEnumValue();
			request.subject = placementInfo.SelectedSubject;
			request.email = placementInfo.Email;
		}

		private void AddOnlineSupportInfoToRequest(SupportSubmitFormRequest request, SupportOnlineInfo onlineInfo)
		{
			request.labelCode = string.Empty;
			request.unitCode = string.Empty;
			request.jobName = string.Empty;
			request.description = onlineInfo.Description;
			request.contactType = onlineInfo.ContactType.GetDescriptionFromEnumValue();
			request.email = onlineInfo.Email;
		}

		private void AddGoSupportInfoToRequest(SupportSubmitFormRequest request, SupportGoInfo goInfo)
		{
			request.labelCode = string.Empty;
			request.unitCode = string.Empty;
			request.jobName = string.Empty;
			request.description = goInfo.Description;
			request.contactType = goInfo.ContactType.GetDescriptionFromEnumValue();
			request.email = goInfo.Email;
		}

		#endregion

		#region Response Creation

		private async Task<SupportLanguageType> GetLanguageTypeAsync()
		{
			LanguageType language = await LanguageService.CurrentLanguageAsync();
			// Any language other than English or Polish maps to Dutch, Dutch included.
			switch (language)
			{
				case LanguageType.Dutch:
					return SupportLanguageType.Dutch;

				case LanguageType.English:
					return SupportLanguageType.English;

				case LanguageType.Polish:
					return SupportLanguageType.Polish;

				default:
					return SupportLanguageType.Dutch;
			}
		}

		/// <summary>
		/// useOverflow defaults to true, and each question mapped here overwrites the shared cache
		/// in turn.
		/// </summary>
		private List<SupportAppReply> Create(List<QuestionJson> questionsJson, bool useOverflow = true)
		{
			List<SupportAppReply> replies = new List<SupportAppReply>();
			foreach (QuestionJson questionJson in questionsJson)
			{
				SupportAppReply reply = Create(questionJson, useOverflow);
				if (reply != null)
				{
					replies.Add(reply);
				}
			}

			return replies;
		}

		private SupportAppReply Create(QuestionJson questionJson, bool useOverflow)
		{
			// Clearing first means the cache never keeps groups from an earlier question, even
			// when useOverflow is false and nothing new is cached.
			mUserReplyCache.Clear();
			// A missing actionType object gives Unknown, and Unknown is also passed as the
			// fallback when the description cannot be converted. Url stays null when actionType is
			// missing.
			SupportAppReply appReply = new SupportAppReply
			{
				FlowId = questionJson.flowId,
				GACode = questionJson.flowCode,
				MessageText = questionJson.messageText,
				ActionType = questionJson.actionType == null ? SupportActionType.Unknown : questionJson.actionType.actionType.ToEnumFromDescription(SupportActionType.Unknown),
				Url = questionJson.actionType?.url
			};

			List<SupportUserReply> userReplies = new List<SupportUserReply>();
			foreach (UserReply userReplyJson in questionJson.userReplies)
			{
				SupportUserReply userReply = new SupportUserReply
				{
					FlowId = userReplyJson.flowId,
					GACode = userReplyJson.flowCode,
					MessageText = userReplyJson.messageText,
					ActionType = userReplyJson.actionType == null ? SupportActionType.Unknown : userReplyJson.actionType.actionType.ToEnumFromDescription(SupportActionType.Unknown),
					Url = userReplyJson.actionType?.url,
					ActionText = TextService.Format(userReplyJson.actionText, TextType.Action)
				};
				userReplies.Add(userReply);
			}

			// With overflow, the question shows only the first group. GetNextGroup advances the
			// counter, so the next GetNextUserOptionsFromCache call returns the second group.
			if (useOverflow)
			{
				mUserReplyCache.Update(userReplies, CreateOverflowReply(appReply.GACode));
				appReply.UserReplies = mUserReplyCache.GetNextGroup();
			}
			else
			{
				appReply.UserReplies = userReplies;
			}

			return appReply;
		}

		/// <summary>
		/// FlowId -1 and Overflow true mark this entry as the load-more button rather than a real
		/// flow.
		/// </summary>
		private SupportUserReply CreateOverflowReply(string gACode)
		{
			return new SupportUserReply
			{
				FlowId = -1,
				GACode = gACode + OverflowGACode,
				MessageText = string.Empty,
				ActionType = SupportActionType.Unknown,
				Url = string.Empty,
				ActionText = TextService.Format(MeltaVo.Core.Messages.Messages.support_overflow_button_title, TextType.Default),
				Overflow = true
			};
		}

		private SupportContactInfo Create(SupportContactInfoResponse responseJson)
		{
			SupportContactInfo contactInfo = new SupportContactInfo
			{
				Pools = new List<SupportPoolInfo>(),
				Placements = new List<SupportPlacementInfo>()
			};

			// pools and placements are iterated without a null check. onlineSupport and goSupport
			// are optional and stay null on the result when absent.
			foreach (SupportPoolInfoJson jsonPool in responseJson.pools)
			{
				contactInfo.Pools.Add(Create(jsonPool));
			}

			foreach (SupportPlacementInfoJson jsonPlacement in responseJson.placements)
			{
				contactInfo.Placements.Add(Create(jsonPlacement));
			}

			if (responseJson.onlineSupport != null)
			{
				contactInfo.OnlineInfo = Create<SupportOnlineInfo>(responseJson.onlineSupport);
			}

			if (responseJson.goSupport != null)
			{
				contactInfo.GoInfo = Create<SupportGoInfo>(responseJson.goSupport);
			}

			return contactInfo;
		}

		private SupportPoolInfo Create(SupportPoolInfoJson poolInfoJson)
		{
			SupportPoolInfo poolInfo = Create<SupportPoolInfo>(poolInfoJson);
			poolInfo.PoolName = poolInfoJson.poolName;
			return poolInfo;
		}

		private SupportPlacementInfo Create(SupportPlacementInfoJson placementInfoJson)
		{
			SupportPlacementInfo placementInfo = Create<SupportPlacementInfo>(placementInfoJson);
			placementInfo.LabelCode = placementInfoJson.labelCode;
			placementInfo.UnitCode = placementInfoJson.unitCode;
			placementInfo.BranchName = placementInfoJson.branchName;
			placementInfo.Subjects = placementInfoJson.subjects;
			return placementInfo;
		}

		/// <summary>
		/// Copies the contact channels common to every contact type. The typed overloads then add
		/// their own fields.
		/// </summary>
		private T Create<T>(BaseSupportContactInfoJson contactInfoJson) where T : SupportContactInfoItem, new()
		{
			T contactInfoItem = new T
			{
				ContactForm = contactInfoJson.contactForm,
				PhoneNumber = contactInfoJson.phoneNumber,
				TwitterUrl = contactInfoJson.twitterAddress,
				FacebookUrl = contactInfoJson.facebookAddress,
				LinkedInUrl = contactInfoJson.linkedInAddress
			};

			return contactInfoItem;
		}

		#endregion

		private class UserReplyCache
		{
			private int mCounter;
			private int mMaxGroupSize;
			private readonly List<List<SupportUserReply>> mCache = new List<List<SupportUserReply>>();

			public UserReplyCache(int maxGroupSize)
			{
				// The size must be at least 1. Update builds pages of size minus one real replies
				// plus the overflow entry.
				if (maxGroupSize <= 0)
				{
					throw new ArgumentException("Group size should be a positive number greater than 0");
				}

				mMaxGroupSize = maxGroupSize;
			}

			public void Update(List<SupportUserReply> userReplies, SupportUserReply overflow)
			{
				Clear();
				// A list that fits in one group is stored as is, with no overflow entry. That is
				// the caller's own list, not a copy.
				if (userReplies.Count <= mMaxGroupSize)
				{
					mCache.Add(userReplies);
				}
				else
				{
					// Put the full list into groups of 5
					for (int i = 0; i < userReplies.Count; i += mMaxGroupSize - 1)
					{
						int count = mMaxGroupSize - 1;
						if (i + count > userReplies.Count)
						{
							count = userReplies.Count - i;
						}
						// GetRange returns a new list, so adding the overflow entry leaves the
						// caller's list unchanged. The same overflow instance ends every page.
						List<SupportUserReply> newGroup = userReplies.GetRange(i, count);
						newGroup.Add(overflow);
						mCache.Add(newGroup);
					}
				}
			}

			public void Clear()
			{
				mCache.Clear();
				mCounter = 0;
			}

			public List<SupportUserReply> GetNextGroup()
			{
				List<SupportUserReply> result = null;

				if (mCache != null && mCache.Count > 0 && mCounter >= 0)
				{
					// The modulo wraps the counter, so with 3 groups successive calls return
					// groups 0, 1, 2, 0. The result is null while the cache is empty.
					result = mCache[mCounter % mCache.Count];
					mCounter++;
				}

				return result;
			}
		}
	}
}
