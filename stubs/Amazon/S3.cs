// Stand-in for the AWS SDK's S3 client: a bucket is the folder Data/S3/<bucket>, and listing it
// gives each file's path under it as its key, with its size.
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace Amazon.S3
{
    public interface IAmazonS3
    {
        void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null);
    }

    public class AmazonS3Client : IAmazonS3
    {
        /// <summary>
        /// The credentials and region are ignored.
        /// </summary>
        public AmazonS3Client(AWSCredentials credentials, RegionEndpoint region)
        {
        }

        public void ListObjectsAsync(ListObjectsRequest request, AmazonServiceCallback<ListObjectsRequest, ListObjectsResponse> callback, AsyncOptions options = null)
        {
            Reply.Send(request, () =>
            {
                string folder = Path.Combine(ServerStandIn.DataFolder, "S3", request.BucketName);
                if (!Directory.Exists(folder))
                    throw new AmazonServiceException("The specified bucket does not exist");
                var response = new ListObjectsResponse();
                var files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                // Every file is listed in one response, in ordinal order, where S3 returns at most
                // 1,000 keys per call and marks the rest truncated.
                files.Sort(System.StringComparer.Ordinal);
                foreach (string file in files)
                    response.S3Objects.Add(new S3Object
                    {
                        BucketName = request.BucketName,
                        Key = Path.GetRelativePath(folder, file).Replace(Path.DirectorySeparatorChar, '/'),
                        Size = new FileInfo(file).Length,
                    });
                return response;
            }, callback);
        }
    }
}

namespace Amazon.S3.Model
{
    public class ListObjectsRequest
    {
        public string BucketName { get; set; }
    }

    public class S3Object
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
        public long Size { get; set; }
    }

    public class ListObjectsResponse
    {
        public List<S3Object> S3Objects { get; set; } = new List<S3Object>();
    }
}

namespace Amazon.S3.Transfer
{
    /// <summary>The SDK's transfer helper, which the bundle manager imports but does not call.</summary>
    public class TransferUtility
    {
    }
}
