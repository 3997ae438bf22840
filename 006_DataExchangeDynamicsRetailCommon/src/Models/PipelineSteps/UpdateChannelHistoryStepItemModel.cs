/*
 * Field-name constant naming the channel that the channel-history step updates.
 */
using DataExchange.Commerce.Models.PipelineSteps;

namespace DataExchange.DynamicsRetail.Common.Models.PipelineSteps
{
  public class UpdateChannelHistoryStepItemModel : CommerceStepItemModel
  {
    //SitecoreItem Fields
    public const string ChannelToUpdate = "ChannelToUpdate";
  }
}
