/*
 * Verification channels. Sms and Email carry Description attributes; OTP has none.
 */
using System.ComponentModel;

namespace SylaTra.Application.Common.Models
{   
    public enum VerficationType
    {
        [Description("A text message")]
        Sms,
        [Description("An email")]
        Email,
        OTP
    }


}
