/*
 * Two fixed periodic reminders, ids 1 and 2, delayed by three and seven days.
 */
using System;
using com.calnero.notification;

public class NotificationDataPeriodicDay3 : NotificationData
{
    public NotificationDataPeriodicDay3()
    {
        Id = 1;
        // Three days is 259200 seconds, cast to int for Delay.
        Delay = (int) new TimeSpan(3, 0, 0, 0).TotalSeconds;
        TitleText = "localnotification.periodic.day3.title";
        BodyText = "localnotification.periodic.day3.message";  
    }
}

public class NotificationDataPeriodicDay7 : NotificationData
{
    public NotificationDataPeriodicDay7()
    {
        Id = 2;
        // Seven days is 604800 seconds.
        Delay = (int) new TimeSpan(7, 0, 0, 0).TotalSeconds;
        TitleText = "localnotification.periodic.day7.title";
        BodyText = "localnotification.periodic.day7.message";  
    }
}
