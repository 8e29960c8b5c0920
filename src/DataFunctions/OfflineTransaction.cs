/*
 * Uploads the configured school's locally stored offline point-of-sale transactions to the remote
 * service in batches of 50, deleting each batch locally once the service accepts it.
 * SendOfflineTransactions runs the loop, ProcessOfflineTransactionBatch makes one remote call and
 * DeleteProcessedOfflineTransactionBatch removes the sent items. Processing stops at the first
 * batch that fails to upload or delete, and exceptions become a Status -1 result instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;

namespace TotalControlLite.DataFunctions
{
    class OfflineTransaction
    {
        IRemoteData _remoteData;
        ILocalData _localData;
        Configuration _configData;
        Settings _settingsData;

        private IRemoteData RemoteData
        {
            get => _remoteData;
            set => _remoteData = value;
        }
        private ILocalData LocalData
        {
            get => _localData;
            set => _localData = value;
        }
        private Configuration ConfigData
        {
            get => _configData;
            set => _configData = value;
        }
        private Settings SettingsData
        {
            get => _settingsData;
            set => _settingsData = value;
        }


        public OfflineTransaction(IRemoteData remoteData, ILocalData localData, Configuration configData, Settings settingsData)
        {
            RemoteData = remoteData;
            LocalData = localData;
            ConfigData = configData;
            SettingsData = settingsData;
        }


        public AddOfflinePOSTransactionsResult SendOfflineTransactions()
        {
            try
            {
                var result = new AddOfflinePOSTransactionsResult();

                // All of the school's pending transactions are read in one call; batching only
                // splits the upload, not the read.
                var transactions = LocalData.GetOfflineTransactions(ConfigData.SchoolID);

                if (transactions.Count > 0)
                {
                    const int maxpercall = 50;
                    int skip = 0;

                    while (skip < transactions.Count)
                    {
                        var transactionsForTransmit = transactions.Skip(skip).Take(maxpercall).ToList();

                        // Advancing by the actual batch size lets the short final batch end the
                        // loop: with 120 items skip goes 0, 50, 100, 120.
                        skip += transactionsForTransmit.Count;

                        //Process them
                        result = ProcessOfflineTransactionBatch(transactionsForTransmit);
                        // Status 1 counts as accepted, and a batch is deleted locally only after
                        // that.
                        if (result.Status == 1)
                        {
                            if (!DeleteProcessedOfflineTransactionBatch(transactionsForTransmit))
                            {
                                // Accepted but still stored here, so a later run would send it again.
                                result.Status = -1;
                                result.StatusMsg = "Offline sales were uploaded but could not be deleted locally";
                                return result;
                            }
                        }
                        else
                        {
                            // Earlier batches are already uploaded and deleted, so only this batch
                            // and the ones after it stay stored for a later run.
                            return result;
                        }
                    }

                    //Done
                    result.Status = 1;
                    result.StatusMsg = "Okay";

                    return result;
                }
                else
                {
                    //No transactions to send yet.
                    result.Status = 1;
                    result.StatusMsg = "No offline transactions to be processed";

                    return result;
                }

            }
            catch (Exception e)
            {
                AddOfflinePOSTransactionsResult result;

                result.Status = -1;
                // Prefers the inner exception's text when there is one, otherwise uses the outer
                // exception's.
                result.StatusMsg = e.InnerException?.ToString() ?? e.ToString();

                return result;
            }
        }

        private AddOfflinePOSTransactionsResult ProcessOfflineTransactionBatch(List<OfflineTransactionItem> transactions)
        {
            try
            {
                // Sends the batch as an array with the auth token, school ID, and the device
                // location and name from system settings.
                var result = RemoteData.AddOfflinePOSTransactions(ConfigData.AuthToken, ConfigData.SchoolID, transactions.ToArray(), "", SettingsData.SystemSettings.SystemDeviceLocation, SettingsData.SystemSettings.SystemDeviceName);

                return result;
            }
            catch (Exception e)
            {
                AddOfflinePOSTransactionsResult result;

                // A thrown remote call becomes Status -1, which makes the caller's loop stop and
                // return this result.
                result.Status = -1;
                result.StatusMsg = e.InnerException?.ToString() ?? e.ToString();

                return result;
            }
        }

        /// <summary>
        /// Returns whatever the local store reports for removing these items under the configured
        /// school ID.
        /// </summary>
        public bool DeleteProcessedOfflineTransactionBatch(List<OfflineTransactionItem> transactions)
        {
            return LocalData.DeleteOfflineTransactions(ConfigData.SchoolID, transactions);
        }
    }
}
