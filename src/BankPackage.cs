/*
 * Concrete bank package that uses the base class's behaviour unchanged.
 */
using UnityEngine;
using FluxCore;
using Core.Model;

public class BankPackage : BankPackageBase
{
    
}
