using System.Xml.Serialization;
using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class CLS_ExternalTable_InfoBindingFieldsField
{    
    private string fieldNameField;    
    private string bindingFieldNameField;    
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string FieldName
    {            
        get
        {                
            return this.fieldNameField;            
        }            
        set
        {                
            this.fieldNameField = value;            
        }        
    }
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string BindingFieldName
    {            
        get
        {                
            return this.bindingFieldNameField;            
        }
        set
        {                
            this.bindingFieldNameField = value;            
        }        
    }    
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class CLS_ExternalTable_InfoServerConfig
{    
    private string idField;    
    private string serverField;    
    private string userNameField;    
    private string passwordField;    
    private string dataBaseNameField;    
    private string tableNameField;    
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Id
    {            
        get
        {                
            return this.idField;            
        }            
        set
        {                
            this.idField = value;            
        }        
    }        
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Server
    {            
        get
        {                
            return this.serverField;            
        }            
        set
        {                
            this.serverField = value;            
        }        
    }        
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string UserName
    {            
        get
        {                
            return this.userNameField;            
        }            
        set
        {                
            this.userNameField = value;            
        }        
    }        
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Password
    {            
        get
        {                
            return this.passwordField;            
        }            
        set
        {                
            this.passwordField = value;            
        }        
    }        
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string DataBaseName
    {            
        get
        {                
            return this.dataBaseNameField;            
        }            
        set
        {                
            this.dataBaseNameField = value;            
        }        
    }        
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string TableName
    {            
        get
        {                
            return this.tableNameField;            
        }            
        set
        {                
            this.tableNameField = value;            
        }        
    }
}
