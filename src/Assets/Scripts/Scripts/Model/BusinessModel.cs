using System;
using UnityEngine;

//Decouples specific business logic from any other part of the system. (contractor types, RMB types, gas station types etc.
[Serializable]
public class BusinessModel
{
    public Enums.BusinessType businessType;
    public Enums.BusinessClass businessClass;
    public ContractModel contract;
    private Sprite businessLogoSprite;
    public WorldTime completionDate; //The time the contract is completed, or is deemmed as failed.
    public float completionBonus;
    public string referenceID = string.Empty;
    public string businessName = string.Empty;
    public string businessDescription = string.Empty;
    public string businessContactName = string.Empty;
    public string logoPath = string.Empty;

    public BusinessModel(Business business)
    {
        completionDate = new WorldTime();
        businessName = business.name;
        businessDescription = business.description;
        logoPath = business.logoPath;
        businessContactName = business.contactName;
        contract = new ContractModel();
        contract.offerDate = TimeController.Instance.GetCurrentWorldTime();
        contract.expiryDate = TimeController.Instance.GetCurrentWorldTime().AddDays(contract.contractLength.Days);
        // A fresh GUID per model. It is used for lookups through BusinessController and as the
        // prefix of notification IDs.
        this.referenceID = Guid.NewGuid().ToString();

        // Runs before the subclass constructor body, so the model is registered before its
        // businessType, businessClass and subclass fields are set.
        BusinessController.Instance.AddToBusinessList(this);
    }

    /// <summary>
    /// Caches the sprite after the first successful load. A failed load returns null and is tried
    /// again on the next access.
    /// </summary>
    public Sprite BusinessLogo
    {
        get
        {
            //Assigns to the new sprite if it has not yet been allocated
            if (businessLogoSprite != null)
            {
                return businessLogoSprite;
            }
            else
            {
                Sprite businessLogo = Utils.LoadImage(Application.dataPath + logoPath);

                if (businessLogo != null)
                {
                    this.businessLogoSprite = businessLogo;
                    // The second call hits the cached branch and returns the sprite just stored.
                    return BusinessLogo;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// A share of completionBonus by class. For example, a bonus of 6 000 gives Cheap 750, Small 1
    /// 000, Medium 1 500, Large 3 000 and Exclusive 6 000. Any other class has no penalty.
    /// </summary>
    public float FailurePenalty
    {
        get
        {
            switch(businessClass)
            {
                case Enums.BusinessClass.Cheap:
                    return (this.completionBonus / 8);

                case Enums.BusinessClass.Small:
                    return (this.completionBonus / 6);

                case Enums.BusinessClass.Medium:
                    return (this.completionBonus / 4);

                case Enums.BusinessClass.Large:
                    return (this.completionBonus / 2);

                case Enums.BusinessClass.Exclusive:
                    return this.completionBonus;

                default:
                    return 0;
            }
        }
    }

    public void AcceptContract()
    {
        contract.isAccepted = true;
        contract.signDate = TimeController.Instance.GetCurrentWorldTime();
        // completionDate is the deadline: sign time plus contractLength.
        completionDate.Time = contract.signDate.Time + contract.contractLength;
    }

    public virtual void CancelContract()
    {
        contract.isAccepted = false;
        BusinessController.Instance.RemoveFromBusinessList(this);
    }

    public virtual bool CanCancelContract()
    {
        return true;
    }

    public virtual bool IsContractCompleted()
    {
        return false;
    }

    public virtual void CompleteContract()
    {
            // Marked completed whether or not the deadline has passed; only the bonus depends on
            // it.
            contract.isCompleted = true;

            if (IsBusinessExpired())
            {
                NotificationsController.Instance.AttemptSendNotification("A contract was not completed in time. No bonus received.", Enums.NotificationType.Contract,
                Enums.MessageSeverity.Medium, referenceID + "contractExpiredFailure", false);
            }
            else
            {
                EconomyController.Instance.AddDirectlyToFunds(this.completionBonus);

                NotificationsController.Instance.AttemptSendNotification("A contract was successfully competed! Your bonus: $" + this.completionBonus.ToString("N0"), Enums.NotificationType.Contract,
                    Enums.MessageSeverity.Medium, referenceID + "contractExpiredSuccess", false);
            }
    }

    public bool IsBusinessExpired()
    {
        // Strictly after the deadline, so at exactly completionDate the contract is not yet
        // expired.
        return(TimeController.Instance.GetCurrentContinuousTime() > this.completionDate.Time);
    }

    public virtual void SetDateTimeForSerializer()
    {
        contract.contractLengthDaysString = Utils.GetStringFromTimeSpan(contract.contractLength);
        completionDate.SetContinuousTimeForSerializer();
        contract.offerDate.SetContinuousTimeForSerializer();
        contract.expiryDate.SetContinuousTimeForSerializer();

        // signDate is only assigned in AcceptContract, so it is null for contracts still on offer.
        if (contract.signDate != null)
        {
            contract.signDate.SetContinuousTimeForSerializer();
        }
    }

    public virtual void SetDateTimeFromSerializer()
    {
        // contractLength is rebuilt from its string copy rather than read back as a TimeSpan.
        contract.contractLength = Utils.GetTimeSpanFromString(contract.contractLengthDaysString);
        completionDate.SetContinuousTimeFromSerializer();
        contract.offerDate.SetContinuousTimeFromSerializer();
        contract.expiryDate.SetContinuousTimeFromSerializer();
        
        if (contract.signDate != null)
        {
            contract.signDate.SetContinuousTimeFromSerializer();
        }
    }

    private TimeSpan GetRemainingContractDateTime()
    {
        return (this.completionDate.Time - TimeController.Instance.GetCurrentContinuousTime());
    }

    public int GetRemainingContractDays()
    {
        return (this.GetRemainingContractDateTime().Days);
    }

    public int GetRemainingContractHours()
    {
        // Hours is only the 0–23 hour part of the remainder, plus one. For example, 2 days 3 h 20
        // min left gives 2 days and 4 hours. Past the deadline the remainder is negative.
        return (this.GetRemainingContractDateTime().Hours + 1);
    }
}

[Serializable]
public class ContractModel
{
    public WorldTime offerDate; //Time at which a contract was offered.
    public TimeSpan contractLength;
    //Some reason the deserializer cannot refrerence contractLength unless its saved as a string, serializer can.
    //TimeSpan can only be set as Days, Hours and Minutes.
    public string contractLengthDaysString;
    public WorldTime expiryDate; //Time at which contract will expire and be removed from the list if it hasn't be accepted yet.
    public WorldTime signDate; //The time a contract was signed. This is the date from which the expiry date is set from (the start date basically)
    public bool isAccepted;
    public bool isCompleted;

    public ContractModel()
    {

    }
}
