using System;

namespace Bralerio.Shared
{
    public static class DateLibrary
    {
        //Age in completed years on the given date, or the age at the nearest birthday
        public static int CalculateAge(bool nearestBirthday, DateTime birthDate, DateTime onDate)
        {
            int age = onDate.Year - birthDate.Year;
            if (onDate < birthDate.AddYears(age))
                age--;
            if (nearestBirthday && onDate >= birthDate.AddYears(age).AddMonths(6))
                age++;
            return age;
        }
    }
}
