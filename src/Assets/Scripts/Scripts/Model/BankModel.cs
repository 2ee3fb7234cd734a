/*
 * Builds a bank offer: the constructor rolls a loan amount, an interest rate and a term by
 * business class, then derives a flat hourly repayment and flat interest figures. LoanModel's
 * properties recompute an amortized hourly cost from the current amount and the hours left.
 */
using System;
using UnityEngine;

[Serializable]
public class BankModel : BusinessModel
{
    public LoanModel availableLoan;
    
    public BankModel(Business bus) : base(bus)
    {
        this.businessType = Enums.BusinessType.Bank;
        this.businessClass = bus.businessClass;
        availableLoan = new LoanModel();

        switch (bus.businessClass)
        {
            case Enums.BusinessClass.Small:
                availableLoan.amount = Utils.RoundToNearestGivenNumber(Utils.RandomRangeI(100000, 300000), 10000);
                availableLoan.interestPercentage = Utils.RandomRangeI(6, 8);
                availableLoan.loanDays = new TimeSpan(Utils.RandomRangeI(2, 4), 0, 0, 0);
                break;

            case Enums.BusinessClass.Medium:
                availableLoan.amount = Utils.RoundToNearestGivenNumber(Utils.RandomRangeI(400000, 750000), 10000);
                availableLoan.interestPercentage = Utils.RandomRangeI(4, 6);
                availableLoan.loanDays = new TimeSpan(Utils.RandomRangeI(4, 6), 0, 0, 0);
                break;

            case Enums.BusinessClass.Large:
                availableLoan.amount = Utils.RoundToNearestGivenNumber(Utils.RandomRangeI(1000000, 2000000), 100000);
                availableLoan.interestPercentage = Utils.RandomRangeI(2, 4);
                availableLoan.loanDays = new TimeSpan(Utils.RandomRangeI(6, 10), 0, 0, 0);
                break;
        }

        availableLoan.loanDaysLeft = availableLoan.loanDays;
        // The flat repayment spreads the amount evenly over the term. For example, 200000 over 3
        // days (72 hours) gives about 2777.78 per hour.
        availableLoan.hourlyPayment = availableLoan.amount / (float)availableLoan.loanDays.TotalHours;
        availableLoan.hourlyCost = availableLoan.amount * availableLoan.interestPercentage / 365 / 24; //value is not accurate, we ignore the rising daily interest - since "L" is not considered according to the formulat "L*p/24"
        // Continuing the example at 7 percent, the hourly cost is 200000*7/365/24 ≈ 159.8, and
        // over 72 hours the total is about 11507.
        availableLoan.totalCost = availableLoan.hourlyCost * (float)availableLoan.loanDays.TotalHours;
    }
}

//Loan Model that is issued by the bank
[Serializable]
public class LoanModel
{
    public float amount;
    public float hourlyPayment;
    public int interestPercentage;
    public TimeSpan loanDays;
    public TimeSpan loanDaysLeft;
    public float hourlyCost;
    public float totalCost;
    public WorldTime acceptTime; //Time the loan was accepted
    public bool isActive;
    public float InterestPercentage
    {
        get
        {
            // Turns the whole-number percent into a fraction and divides it by 24. For example, 6
            // becomes 0.06/24 = 0.0025 per period.
            return (this.interestPercentage / 100f) / 24;
        }
    }

    public float HoursLeft
    {
        get
        {
            return (float)this.loanDaysLeft.TotalHours;
        }
    }

    public float HourlyCost
    {
        get
        {
            // Uses the annuity form amount*r*(1+r)^n/((1+r)^n-1), with r from InterestPercentage
            // and n from HoursLeft, then halves it. It follows the current amount and
            // loanDaysLeft, unlike the hourlyCost field, which is fixed at creation. With zero
            // hours left or zero interest the denominator is zero, so the float result is not
            // finite.
            return amount * (InterestPercentage * Mathf.Pow(1 + InterestPercentage, HoursLeft))
                / (Mathf.Pow(1 + InterestPercentage, HoursLeft) - 1) / 2;
        }
    }

    public float TotalCost
    {
        get
        {
            return this.HourlyCost * HoursLeft;
        }
    }

    //Automatically subtracts the hourly payment from the total amount
    public void Amortization()
    {
        // Lowers the outstanding amount, which also lowers HourlyCost and TotalCost the next time
        // they are read.
        this.amount -= hourlyPayment;
    }
}
