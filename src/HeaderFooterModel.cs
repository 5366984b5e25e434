/*
 * Holds two strings that are read and written only through paired get and set methods. Both stay
 * null until set, because the constructor assigns nothing.
 */
using System;

sealed class HeaderFooterModel : PagingFilter
{
    private string pNameString;
    private string pContentString;

    public HeaderFooterModel()
    { 
    }  

    public String GetHeader()
    {
        return this.pNameString;
    }

    public void SetHeader(String name)
    {
        this.pNameString = name;
    }

    public string GetFooter()
    {
        return this.pContentString;
    }

    public void SetFooter(string content)
    {
        this.pContentString = content;
    } 
} 
