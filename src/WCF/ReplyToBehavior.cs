/*
 * Adds a dispatch message inspector to a service endpoint so each reply is addressed to the
 * incoming request's ReplyTo header and tied to its message ID. Only the service side changes; the
 * client, binding and validation hooks do nothing.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace LanviVex.WCF
{
    public class ReplyToBehavior : IEndpointBehavior
    {
        #region IEndpointBehavior Members

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ReplyToInspector());
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        #endregion
        #region ReplyToInspector Class

        public class ReplyToInspector : IDispatchMessageInspector
        {
            #region IDispatchMessageInspector Members

            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                // With no ReplyTo on the request, the reply's To header keeps whatever the runtime
                // sets.
                EndpointAddress address = request.Headers.ReplyTo;
                if (address != null)
                {
                    OperationContext.Current.OutgoingMessageHeaders.To = address.Uri;
                }
                // Set even without ReplyTo, so the caller can match the reply to its request
                // through RelatesTo.
                OperationContext.Current.OutgoingMessageHeaders.RelatesTo = request.Headers.MessageId;
                return null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
            }

            #endregion
        }
        #endregion
    }
}
