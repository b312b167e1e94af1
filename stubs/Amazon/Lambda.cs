// Stand-in for the AWS SDK's Lambda client and the game server's functions that the game invokes:
// ServerTime answers the machine's clock as a JSON string, as the server's function does.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Amazon.Lambda.Model;
using Amazon.Runtime;

namespace Amazon.Lambda
{
    public interface IAmazonLambda
    {
        void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null);
    }

    public class AmazonLambdaClient : IAmazonLambda
    {
        /// <summary>
        /// The credentials and region are ignored, and only ServerTime is answered; the real client
        /// invokes the named function on AWS Lambda.
        /// </summary>
        public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback, AsyncOptions options = null)
        {
            Reply.Send(request, () =>
            {
                switch (request.FunctionName)
                {
                    case "ServerTime":
                        string now = "\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "\"";
                        return new InvokeResponse { Payload = new MemoryStream(Encoding.ASCII.GetBytes(now)), StatusCode = 200 };
                    default:
                        throw new AmazonServiceException("Function not found: " + request.FunctionName);
                }
            }, callback);
        }
    }
}

namespace Amazon.Lambda.Model
{
    public class InvokeRequest
    {
        public string FunctionName { get; set; }
        public string Payload { get; set; }
    }

    public class InvokeResponse
    {
        public MemoryStream Payload { get; set; }
        public int StatusCode { get; set; }
    }
}
