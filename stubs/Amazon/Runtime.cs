// Stand-in for the AWS SDK for Unity (Amazon.*), the client of the game's server. The server is a
// plain stand-in that answers from the data files under Data/ beside this code, copied next to the
// program: DynamoDB tables as JSON files (read from the run folder's copy of them, Server/), S3
// buckets as folders, and the few Lambda functions that the game calls. No address outside this
// machine is called. Replies come back at once, on the caller's thread.
using System;
using System.IO;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
        public static readonly RegionEndpoint APSoutheast1 = new RegionEndpoint("ap-southeast-1");
        public static readonly RegionEndpoint EUCentral1 = new RegionEndpoint("eu-central-1");

        private RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        public string SystemName { get; private set; }

        public static RegionEndpoint GetBySystemName(string systemName)
        {
            foreach (RegionEndpoint r in new[] { USEast1, APSoutheast1, EUCentral1 })
                if (r.SystemName == systemName)
                    return r;
            return new RegionEndpoint(systemName);
        }
    }

    /// <summary>Not Amazon's: where the server stand-in keeps its data.</summary>
    public static class ServerStandIn
    {
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Amazon", "Data");

        /// <summary>
        /// The setting that points the game's bucket addresses at this machine: an address whose
        /// host is a bucket's name, a dot and one of these hosts is answered from that bucket's
        /// folder here (https://BUCKET.s3.amazonaws.com/KEY is Data/S3/BUCKET/KEY).
        /// </summary>
        public static string[] BucketHosts = { "s3.amazonaws.com", "s3-ap-southeast-1.amazonaws.com", "s3-eu-central-1.amazonaws.com" };

        /// <summary>The file of this machine's bucket folder that an address names; null for any other address.</summary>
        public static string BucketFile(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Scheme == Uri.UriSchemeFile)
                return null;
            foreach (string host in BucketHosts)
                if (uri.Host.EndsWith("." + host, StringComparison.OrdinalIgnoreCase))
                {
                    string bucket = uri.Host.Substring(0, uri.Host.Length - host.Length - 1);
                    return Path.Combine(DataFolder, "S3", bucket, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
                }
            return null;
        }

        /// <summary>
        /// The run folder's copy of a data file (Server/ under it), made from the shipped one the
        /// first time it is asked for, so that the shipped files stay as they are.
        /// </summary>
        public static string RunCopy(string relativePath)
        {
            string copy = Path.Combine(UnityEngine.Application.persistentDataPath, "Server", relativePath);
            string shipped = Path.Combine(DataFolder, relativePath);
            if (!File.Exists(copy) && File.Exists(shipped))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(shipped, copy);
            }
            return copy;
        }
    }
}

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class AsyncOptions
    {
    }

    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message) : base(message)
        {
        }
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public object state { get; internal set; }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);

    internal static class Reply
    {
        /// <summary>Runs the request and hands the answer, or the error, to the callback.</summary>
        public static void Send<TRequest, TResponse>(TRequest request, Func<TResponse> answer, AmazonServiceCallback<TRequest, TResponse> callback)
        {
            var result = new AmazonServiceResult<TRequest, TResponse> { Request = request };
            try
            {
                result.Response = answer();
            }
            catch (Exception e)
            {
                result.Exception = e is AmazonServiceException ? e : new AmazonServiceException(e.Message);
            }
            if (callback != null)
                callback(result);
        }
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Credentials of an identity pool; the stand-in server takes anyone.</summary>
    public class CognitoAWSCredentials : Amazon.Runtime.AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }

        public string IdentityPoolId { get; private set; }
    }
}
