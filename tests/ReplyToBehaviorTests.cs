using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using LanviVex.WCF;
using Xunit;

namespace LanviVex.UnitTests
{
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEcho
    {
        public string Echo(string text)
        {
            return text;
        }
    }

    /// <summary>
    /// Checks that ReplyToBehavior, added to an endpoint, addresses each reply to the request's
    /// ReplyTo and sets RelatesTo to the request's MessageId. A second request without ReplyTo
    /// checks that such a request still gets a normal reply.
    /// </summary>
    public class ReplyToBehaviorTests
    {
        [Fact]
        public void TheReplyGoesToTheRequestsReplyToAndRelatesToItsMessageId()
        {
            // Port 0 makes the operating system choose a free port; the listener is stopped at
            // once so the service host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "http://127.0.0.1:" + port + "/echo";
            // Soap12WSAddressing10 is used so the MessageId, ReplyTo, To and RelatesTo headers are
            // carried in the messages.
            Binding binding = new CustomBinding(
                new TextMessageEncodingBindingElement { MessageVersion = MessageVersion.Soap12WSAddressing10 },
                new HttpTransportBindingElement());
            ServiceHost host = new ServiceHost(typeof(EchoService));
            host.AddServiceEndpoint(typeof(IEcho), binding, address).Behaviors.Add(new ReplyToBehavior());
            host.Open();
            IChannelFactory<IRequestChannel> factory = binding.BuildChannelFactory<IRequestChannel>();
            factory.Open();
            IRequestChannel channel = factory.CreateChannel(new EndpointAddress(address));
            channel.Open();
            // The action is built from the contract's default namespace, interface name and
            // operation name, so it is dispatched to Echo.
            Message request = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "http://tempuri.org/IEcho/Echo",
                XmlReader.Create(new StringReader("<Echo xmlns=\"http://tempuri.org/\"><text>hello</text></Echo>")));
            request.Headers.To = new Uri(address);
            UniqueId messageId = new UniqueId();
            // Nothing listens at this path; the reply still comes back on the HTTP request, and
            // only its To header is checked.
            Uri replyTo = new Uri("http://127.0.0.1:" + port + "/replies");
            request.Headers.MessageId = messageId;
            request.Headers.ReplyTo = new EndpointAddress(replyTo);

            try
            {
                Message reply = channel.Request(request);

                Assert.Equal(replyTo, reply.Headers.To);
                Assert.Equal(messageId, reply.Headers.RelatesTo);

                // This request has no ReplyTo, and the reply is still expected to be a normal
                // answer with RelatesTo set.
                request = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "http://tempuri.org/IEcho/Echo",
                    XmlReader.Create(new StringReader("<Echo xmlns=\"http://tempuri.org/\"><text>again</text></Echo>")));
                request.Headers.To = new Uri(address);
                request.Headers.MessageId = messageId = new UniqueId();
                reply = channel.Request(request);

                Assert.False(reply.IsFault);
                Assert.Equal(messageId, reply.Headers.RelatesTo);
            }
            finally
            {
                // Abort tears the factory and host down without waiting for pending work, so this
                // cleanup also runs after a failed assertion.
                factory.Abort();
                host.Abort();
            }
        }
    }
}
