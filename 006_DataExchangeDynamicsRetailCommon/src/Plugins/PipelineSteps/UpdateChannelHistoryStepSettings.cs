/*
 * Settings naming, by Guid, the channel item whose synchronization history the update step writes.
 */
using DataExchange.Commerce.Plugins.PipelineSteps;
using System;

namespace DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps
{
    public class UpdateChannelHistoryStepSettings : CommerceStepSettings
    {
        public Guid ChannelToUpdate { get; set; }
    }
}
