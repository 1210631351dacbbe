/*
 * Exercises the IRT JSON marshaller and a server-side dispatcher on a login request. A stub server
 * answers Right with the identity when the Facebook extra is present, and Left with failure code 3
 * otherwise. The test marshals a request, checks that it round-trips unchanged, dispatches it by
 * method name and decodes the Either answer. It then repeats the call without Facebook and checks
 * that an unknown method name throws.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller.JsonDotNet;
using IRT.Transport.Client;
using Net.Sylerex.Services.Fingerprint;
using Net.Sylerex.Services.Shared;
using Xunit;

namespace Game.Tests
{
    public class IrtTests
    {
        private class LoginServer : LoginServiceServer<IClientTransportContext, string>
        {
            public LoginServer() : base(new JsonNetMarshaller())
            {
            }

            public override Either<GenericFailure, IdentificationResponse> LoginWithPrimaryId(IClientTransportContext ctx, AppId app, IdentityId identity, List<ExtraId> extras)
            {
                // Contains only tests for membership, so the order of the extras and any other
                // extras in the list make no difference.
                return extras.Contains(ExtraId.Facebook)
                    ? Monadic.Right<GenericFailure, IdentificationResponse>(new IdentificationResponse(identity))
                    : Monadic.Left<GenericFailure, IdentificationResponse>(new GenericFailure(3, "no Facebook link for " + app));
            }
        }

        [Fact]
        public void LoginRequestAndAnswerRoundTripThroughTheMarshallerAndDispatcher()
        {
            var marshaller = new JsonNetMarshaller();
            var app = new AppId(Guid.NewGuid());
            var identity = new IdentityId(Guid.NewGuid());
            var request = new LoginService.InLoginWithPrimaryId(app, identity, new List<ExtraId> { ExtraId.Device, ExtraId.Facebook });

            string json = marshaller.Marshal(request);
            Assert.Contains("\"identity\":\"" + identity + "\"", json);
            var back = marshaller.Unmarshal<LoginService.InLoginWithPrimaryId>(json);
            Assert.Equal(app.Id, back.App.Id);
            Assert.Equal(identity.Value, back.Identity.Value);
            Assert.Equal(request.Extras, back.Extras);
            // Marshalling the decoded copy again must give identical text, which holds only if
            // field order and encoding are stable.
            Assert.Equal(json, marshaller.Marshal(back));

            var server = new LoginServer();
            // A null context is passed because the stub's handler never reads it.
            var answer = marshaller.Unmarshal<Either<GenericFailure, IdentificationResponse>>(server.Dispatch(null, "loginWithPrimaryId", json));
            Assert.False(answer.IsLeft);
            Assert.Equal(identity.Value, answer.Right.Identity.Value);

            // The json string was produced earlier, so removing Facebook affects only the request
            // that is marshalled again below.
            request.Extras.Remove(ExtraId.Facebook);
            var failure = marshaller.Unmarshal<Either<GenericFailure, IdentificationResponse>>(server.Dispatch(null, "loginWithPrimaryId", marshaller.Marshal(request)));
            Assert.True(failure.IsLeft);
            Assert.Equal(3, failure.Left.Code);
            Assert.Equal("no Facebook link for " + app, failure.Left.Message);
            Assert.Throws<DispatcherException>(() => server.Dispatch(null, "logout", json));
        }
    }
}
