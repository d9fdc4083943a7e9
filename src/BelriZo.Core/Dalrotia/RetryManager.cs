/*
 * Tracks a retry budget: each retry waits a fixed time until the budget is spent, then throws
 * TooManyRetriesException; a first repeat is free.
 */
using System;
using System.Threading.Tasks;

namespace BelriZo.Core.Dalrotia
{
    public class RetryManager
    {
        private readonly TimeSpan _waitTime;
        private int _maxRetries;
        private int _repeatCount;

        public RetryManager(int maxRetries, TimeSpan waitTime)
        {
            _waitTime = waitTime;
            // A budget below 1, such as 0 or -5, becomes 1.
            _maxRetries = Math.Max(1, maxRetries);
            _repeatCount = 0;
        }

        public async Task WaitForRetryOrThrow()
        {
            // With a budget of 2, the first two calls wait and the third throws.
            if (_maxRetries-- == 0) 
                throw new TooManyRetriesException("maximum retry limit reached");
            await Task.Delay(_waitTime);
        }
        
        public async Task RepeatOrWaitForRetryOrThrow()
        {
            if (_repeatCount++ > 0) await WaitForRetryOrThrow();
        }
    }
    
    public class TooManyRetriesException : Exception
    {
        public TooManyRetriesException(string message) : base(message)
        {
        }
    }
}
