/*
 * Converts a Commerce loyalty card entity into the loyalty service's card object by copying its
 * fields onto a runtime-typed destination. Translate runs the base translation first, then fills
 * the card's scalar fields and delegates the tender type, reward points and loyalty programs to
 * three overridable helpers, turning each helper's list into an array.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms;
    using Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService;
    using Sitecore.Commerce.Entities.LoyaltyPrograms;

    #endregion


    /// <summary>
    /// Provide a pipeline for translating a Commerce Server LoyaltyCard to a Dynamics LoyaltyCard.
    /// </summary>
    public class TranslateEntityToLoyaltyCard : TranslateEntityToDynamics<TranslateEntityToLoyaltyCardRequest, TranslateEntityToLoyaltyCardResult, Entities.LoyaltyPrograms.LoyaltyCard>
    {
        /// <summary>
        /// Translates the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        protected override void Translate(Entities.LoyaltyPrograms.LoyaltyCard source, object destination, TranslateEntityToLoyaltyCardResult result)
        {
            // The base translation runs before any card field is set, so these assignments are
            // applied after whatever it writes.
            base.Translate(source, destination, result);
            // Assignments through dynamic are bound at run time, so the destination object must
            // expose every property set below or the call throws a RuntimeBinderException.
            dynamic dest = destination;

            dest.CardNumber = source.CardNumber;
            dest.CustomerAccount = source.CustomerId;
            dest.CardTenderType = TranslateCardTenderType(source.CardTenderType);
            // Cast throws InvalidCastException if any reward point is not the Entities type; the
            // helper never returns null, so ToArray is always safe here.
            dest.RewardPoints = TranslateRewardPoints(source.RewardPoints.Cast<Entities.LoyaltyPrograms.LoyaltyRewardPoint>().ToList()).ToArray();
            dest.LoyaltyGroups = TranslateLoyaltyPrograms(source.LoyaltyPrograms.ToList()).ToArray();
        }

        /// <summary>
        /// Translates the card tender type.
        /// </summary>
        /// <param name="sourceCardTenderType">The source card tender type.</param>
        /// <returns></returns>
        protected virtual LoyaltyService.LoyaltyCardTenderType TranslateCardTenderType(Entities.LoyaltyPrograms.LoyaltyCardTenderType sourceCardTenderType)
        {
            // The enum is matched by the source tender type's Name, ignoring case, so a name of
            // "points" maps to the service value named Points if one exists.
            LoyaltyService.LoyaltyCardTenderType cardTenderType;
            var parsed = Enum.TryParse(sourceCardTenderType.Name, true, out cardTenderType);
            if (parsed)
            {
                return cardTenderType;
            }
            // Any name with no matching service enum member falls back to NoTender instead of
            // failing.
            return LoyaltyService.LoyaltyCardTenderType.NoTender;
        }

        /// <summary>
        /// Translates the reward points.
        /// </summary>
        /// <param name="sourceRewardPoints">The source reward points.</param>
        /// <returns>List of reward point objects</returns>
        protected virtual IList<LoyaltyService.LoyaltyRewardPoint> TranslateRewardPoints(List<Entities.LoyaltyPrograms.LoyaltyRewardPoint> sourceRewardPoints)
        {
            // An empty list, never null, is returned for empty input so the caller's ToArray
            // yields an empty array.
            var destRewardPoints = new List<LoyaltyService.LoyaltyRewardPoint>();
            if (!sourceRewardPoints.Any())
            {
                return destRewardPoints;
            }

            // IsRedeemable is true only when the point type is Redeemable; every other type maps
            // to false. The point counts, description, currency and id are copied unchanged.
            destRewardPoints.AddRange(sourceRewardPoints.Select(sourcePoint => new LoyaltyService.LoyaltyRewardPoint
            {
                ActivePoints = sourcePoint.ActivePoints,
                Description = sourcePoint.Description,
                ExpiredPoints = sourcePoint.ExpiredPoints,
                IsRedeemable = sourcePoint.RewardPointType == Sitecore.Commerce.Entities.LoyaltyPrograms.RewardPointType.Redeemable,
                IssuedPoints = sourcePoint.IssuedPoints,
                RewardPointCurrency = sourcePoint.CurrencyCode,
                RewardPointId = sourcePoint.RewardPointId,
                UsedPoints = sourcePoint.UsedPoints
            }));

            return destRewardPoints;
        }


        /// <summary>
        /// Maps each loyalty program status to a service loyalty group, including its card tiers
        /// and tier definitions, and returns an empty list for no programs.
        /// </summary>
        protected virtual IList<LoyaltyService.LoyaltyGroup> TranslateLoyaltyPrograms(List<LoyaltyProgramStatus> sourceLoyaltyPrograms)
        {
            var destLoyaltyPrograms = new List<LoyaltyService.LoyaltyGroup>();
            if (!sourceLoyaltyPrograms.Any())
            {
                return destLoyaltyPrograms;
            }

            // Program and tier ExternalId values are converted to 64-bit record ids with the
            // invariant culture, so "1024" gives 1024 whatever the server culture; card tiers keep
            // only their tier id and validity window.
            destLoyaltyPrograms.AddRange(sourceLoyaltyPrograms.Select(sourceProgram => new LoyaltyService.LoyaltyGroup()
            {
                RecordId = Convert.ToInt64(sourceProgram.ExternalId, CultureInfo.InvariantCulture),
                Name = sourceProgram.Name,
                Description = sourceProgram.Description,
                LoyaltyCardTiers = sourceProgram.LoyaltyCardTiers.Select(sourceCardTier => new LoyaltyService.LoyaltyCardTier()
                {
                    TierId = sourceCardTier.TierId,
                    ValidFrom = sourceCardTier.ValidFrom,
                    ValidTo = sourceCardTier.ValidTo
                }).ToArray(),
                LoyaltyTiers = sourceProgram.LoyaltyTiers.Select(sourceTier => new LoyaltyService.LoyaltyTier()
                {
                    RecordId = Convert.ToInt64(sourceTier.ExternalId, CultureInfo.InvariantCulture),
                    Description = sourceTier.Description,
                    TierId = sourceTier.TierId,
                    TierLevel = sourceTier.TierLevel
                }).ToArray()
            }));

            return destLoyaltyPrograms;
        }
    }
}
