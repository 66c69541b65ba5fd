#pragma warning disable
namespace Refit.Implementation
{
    using global::System;
    using global::System.Net.Http;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Linq;
    using global::System.Net.Http.Headers;
    using global::System.Reflection;
    using global::System;
    using global::System.ComponentModel;
    using global::System.Text.Json;
    using global::System.Runtime.Serialization;

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::BotTrader.ClientRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static class Generated
    {

    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::BotTrader.ClientRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    class BotTraderClientServicesApiICmsServerProxyApi
        : global::BotTrader.Client.Services.Api.ICmsServerProxyApi
    {
        readonly IRequestBuilder requestBuilder;
        public global::System.Net.Http.HttpClient Client { get; }
        public BotTraderClientServicesApiICmsServerProxyApi(HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        } 
        public System.Threading.Tasks.Task<global::BotTrader.Shared.Models.RegisterModelResponse> CreateUserAsync(global::BotTrader.Shared.CmsModels.RegisterClientRequest clientRequest)
        {
            var arguments = new object[] { clientRequest };
            var resultFunc = (System.Threading.Tasks.Task<global::BotTrader.Shared.Models.RegisterModelResponse>)requestBuilder.BuildRestResultFuncForMethod("CreateUserAsync", new global::System.Type[] { typeof(global::BotTrader.Shared.CmsModels.RegisterClientRequest) })(Client, arguments);
            return resultFunc;
        }

        public System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::BotTrader.Shared.CmsModels.OfferModel>> GetOffersAsync(string partnerId)
        {
            var arguments = new object[] { partnerId };
            var resultFunc = (System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::BotTrader.Shared.CmsModels.OfferModel>>)requestBuilder.BuildRestResultFuncForMethod("GetOffersAsync", new global::System.Type[] { typeof(string) })(Client, arguments);
            return resultFunc;
        }

        public System.Threading.Tasks.Task<global::BotTrader.Shared.CmsModels.Referrals.AutoLoginResponse> GetAutoLoginReferralInfo(global::System.Guid id)
        {
            var arguments = new object[] { id };
            var resultFunc = (System.Threading.Tasks.Task<global::BotTrader.Shared.CmsModels.Referrals.AutoLoginResponse>)requestBuilder.BuildRestResultFuncForMethod("GetAutoLoginReferralInfo", new global::System.Type[] { typeof(global::System.Guid) })(Client, arguments);
            return resultFunc;
        }

        public System.Threading.Tasks.Task SetReferralPassword(global::System.Guid id, string password)
        {
            var arguments = new object[] { id, password };
            var resultFunc = (System.Threading.Tasks.Task)requestBuilder.BuildRestResultFuncForMethod("SetReferralPassword", new global::System.Type[] { typeof(global::System.Guid), typeof(string) })(Client, arguments);
            return resultFunc;
        }

        public System.Threading.Tasks.Task<string> GetToken(global::System.Guid id)
        {
            var arguments = new object[] { id };
            var resultFunc = (System.Threading.Tasks.Task<string>)requestBuilder.BuildRestResultFuncForMethod("GetToken", new global::System.Type[] { typeof(global::System.Guid) })(Client, arguments);
            return resultFunc;
        }

        System.Threading.Tasks.Task<global::BotTrader.Shared.Models.RegisterModelResponse> global::BotTrader.Client.Services.Api.ICmsServerProxyApi.CreateUserAsync(global::BotTrader.Shared.CmsModels.RegisterClientRequest clientRequest)
        {
            var arguments = new object[] { clientRequest };
            var resultFunc = (System.Threading.Tasks.Task<global::BotTrader.Shared.Models.RegisterModelResponse>)requestBuilder.BuildRestResultFuncForMethod("CreateUserAsync", new global::System.Type[] { typeof(global::BotTrader.Shared.CmsModels.RegisterClientRequest) })(Client, arguments);
            return resultFunc;
        }

        System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::BotTrader.Shared.CmsModels.OfferModel>> global::BotTrader.Client.Services.Api.ICmsServerProxyApi.GetOffersAsync(string partnerId)
        {
            var arguments = new object[] { partnerId };
            var resultFunc = (System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::BotTrader.Shared.CmsModels.OfferModel>>)requestBuilder.BuildRestResultFuncForMethod("GetOffersAsync", new global::System.Type[] { typeof(string) })(Client, arguments);
            return resultFunc;
        }

        System.Threading.Tasks.Task<global::BotTrader.Shared.CmsModels.Referrals.AutoLoginResponse> global::BotTrader.Client.Services.Api.ICmsServerProxyApi.GetAutoLoginReferralInfo(global::System.Guid id)
        {
            var arguments = new object[] { id };
            var resultFunc = (System.Threading.Tasks.Task<global::BotTrader.Shared.CmsModels.Referrals.AutoLoginResponse>)requestBuilder.BuildRestResultFuncForMethod("GetAutoLoginReferralInfo", new global::System.Type[] { typeof(global::System.Guid) })(Client, arguments);
            return resultFunc;
        }

        System.Threading.Tasks.Task global::BotTrader.Client.Services.Api.ICmsServerProxyApi.SetReferralPassword(global::System.Guid id, string password)
        {
            var arguments = new object[] { id, password };
            var resultFunc = (System.Threading.Tasks.Task)requestBuilder.BuildRestResultFuncForMethod("SetReferralPassword", new global::System.Type[] { typeof(global::System.Guid), typeof(string) })(Client, arguments);
            return resultFunc;
        }

        System.Threading.Tasks.Task<string> global::BotTrader.Client.Services.Api.ICmsServerProxyApi.GetToken(global::System.Guid id)
        {
            var arguments = new object[] { id };
            var resultFunc = (System.Threading.Tasks.Task<string>)requestBuilder.BuildRestResultFuncForMethod("GetToken", new global::System.Type[] { typeof(global::System.Guid) })(Client, arguments);
            return resultFunc;
        }
    }
    }
}
#pragma warning restore
